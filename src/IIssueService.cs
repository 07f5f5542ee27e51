/*
 * Contract for fetching every Issue asynchronously as a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public interface IIssueService
    {
        Task<List<Issue>> GetAllAsync();
    }
}
