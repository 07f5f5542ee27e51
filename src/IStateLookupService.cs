/*
 * Contract for fetching all State records asynchronously as a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public interface IStateLookupService
    {
        Task<List<State>> GetAllAsync();
    }
}
