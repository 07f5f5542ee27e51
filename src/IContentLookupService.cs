/*
 * Contract for looking up a ContentDto asynchronously by its content code.
 */
using System.Threading.Tasks;

namespace Miravia.Application
{
    public interface IContentLookupService
    {
        Task<ContentDto> GetByCodeAsync(string contentCode);
    }
}
