/*
 * Contract for fetching attribute values asynchronously by a code string.
 */
using System.Threading.Tasks;

namespace Miravia.Application
{
    public interface IAttributeService
    {
        Task<AttributeValues> GetAttributeValuesByCode(string code);
    }
}
