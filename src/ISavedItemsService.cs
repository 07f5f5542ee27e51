/*
 * Contracts for product lookup, by Guid or by a string id, and for listing saved products and
 * adding or deleting a saved item by Guid.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public interface IProductLookupService
    {
        Task<Product> GetByIdAsync(Guid productId);
        Task<List<Product>> GetInteractiveDataById(string id);
    }

    public interface ISavedItemsService
    {
        Task<List<Product>> GetSavedItemsAsync();
        Task AddSavedItem(Guid savedItem);
        Task DeleteSavedItem(Guid savedItem);
    }
}
