/*
 * Keeps saved product ids as a JSON array in an isolated storage file and turns them into products
 * through the lookup service. Each add or delete reads the whole list, changes it in memory and
 * rewrites the file in full. A missing file is created empty on first read, and empty content
 * deserializes to null, which is why every caller checks for null.
 */
using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Miravia.Application
{
    public class SavedItemsService : ISavedItemsService
    {
        private readonly IProductLookupService _productLookupService;

        private readonly IsolatedStorageFile _isolatedStorageFile;

        private readonly string StorageFileName = "SavedItems.json";

        public SavedItemsService(IProductLookupService productLookupService)
        {
            _productLookupService = productLookupService;
            // Scoping by user and assembly gives other users and other assemblies a separate
            // SavedItems.json.
            _isolatedStorageFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly,
                null, null);
        }

        public async Task<List<Product>> GetSavedItemsAsync()
        {
            var guids = await ReadSavedItemsFromJsonFile();
            var products = new List<Product>();

            if (guids != null && guids.Any())
            {
                // Lookups run one at a time in stored order, so products come back in the order
                // their ids were added.
                foreach (var guid in guids)
                {
                    var product = await _productLookupService.GetByIdAsync(guid);

                    // A product whose code is null or empty is left out, so three stored ids with
                    // one empty code return two products.
                    if (!string.IsNullOrEmpty(product.ProductCode))
                    {
                        products.Add(product);
                    }
                }
            }

            return products;
        }
        public async Task AddSavedItem(Guid savedItemId)
        {
            var savedItems = await ReadSavedItemsFromJsonFile();

            // Null here means the file was missing or empty, so a fresh one-item list is started.
            if (savedItems == null)
            {
                savedItems = new List<Guid>() { savedItemId };
            }
            else if (savedItems != null && !savedItems.Any(value => value == savedItemId))
            {
                savedItems.Add(savedItemId);
            }

            // The file is rewritten even when the id was already present, leaving its contents the
            // same.
            await StoreSavedItemsToJsonFile(savedItems);
        }

        public async Task DeleteSavedItem(Guid savedItemId)
        {
            var savedItems = await ReadSavedItemsFromJsonFile();

            // A missing list or absent id skips the write, leaving the file untouched.
            if (savedItems != null && savedItems.Any(si => si == savedItemId))
            {
                // Every copy of the id is removed, not just the first.
                savedItems.RemoveAll(si => si == savedItemId);
                await StoreSavedItemsToJsonFile(savedItems);
            }
        }

        private async Task StoreSavedItemsToJsonFile(List<Guid> savedItems)
        {
            var json = JsonConvert.SerializeObject(savedItems);

            await StoreContentToIsolatedStorageFile(json);
        }

        private async Task<List<Guid>> ReadSavedItemsFromJsonFile()
        {
            // A parse failure yields an empty list, so a following add stores only the new id; a
            // read failure reaches the caller, so the file isn't overwritten.
            try
            {
                var jsonFileContents = await GetIsolatedStorageFileContent();

                return JsonConvert.DeserializeObject<List<Guid>>(jsonFileContents);
            }
            catch (JsonException e)
            {
                Console.WriteLine(e.Message);
                return new List<Guid>();
            }
        }

        private async Task<string> GetIsolatedStorageFileContent()
        {
            var fileContent = "";
            if (_isolatedStorageFile.FileExists(StorageFileName))
            {
                using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(StorageFileName, FileMode.Open, _isolatedStorageFile))
                {
                    using (StreamReader reader = new StreamReader(isoStream))
                    {
                        fileContent = await reader.ReadToEndAsync();
                    }
                }
            }
            else
            {
                // The handle is disposed at once so the new empty file isn't left open for the
                // next read or write.
                _isolatedStorageFile.CreateFile(StorageFileName).Dispose();
            }

            return fileContent;
        }

        private async Task StoreContentToIsolatedStorageFile(string content)
        {
            // FileMode.Create truncates an existing file, so the new JSON replaces the old
            // contents instead of being appended.
            using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(StorageFileName, FileMode.Create, _isolatedStorageFile))
            {
                using (StreamWriter writer = new StreamWriter(isoStream))
                {
                    await writer.WriteAsync(content);
                }
            }
        }


    }
}
