/*
 * Loads the list of common issues from the middleware. The load runs through ServiceBase's
 * GetOrAddAsync with an empty string and the method name, using the shared IAppCache. An
 * unsuccessful response yields an empty list instead of null.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using LazyCache;
using Newtonsoft.Json;

namespace Miravia.Application {
    public class IssueService : ServiceBase, IIssueService {
        private readonly HttpClient _client;

        public IssueService(IHttpClientFactory httpClientFactory, IAppCache cacheService) : base(cacheService) {
            _client = httpClientFactory.CreateClient(HttpClients.Middleware);
        }

        public async Task<List<Issue>> GetAllAsync() {
            return await this.GetOrAddAsync(async () => {
                return await GetAllInternalAsync();
            }, "", nameof(GetAllAsync));
        }

        private async Task<List<Issue>> GetAllInternalAsync() {
            List<Issue> ret = null;
            try {
                var apiResponse = await _client.GetAsync("vpa/common-issues");
                if (apiResponse.IsSuccessStatusCode) {
                    ret = JsonConvert.DeserializeObject<List<Issue>>(
                        await apiResponse.Content.ReadAsStringAsync());
                }
            } finally {
                // This replaces null on an unsuccessful status or a JSON null body. If GetAsync or
                // deserialization throws, the exception still propagates after this runs.
                if (ret == null) {
                    ret = new List<Issue>();
                }
            }

            return ret;
        }
    }
}
