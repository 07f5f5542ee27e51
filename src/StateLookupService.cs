/*
 * Loads the list of states from the middleware. The load is wrapped in ServiceBase's GetOrAddAsync
 * with an empty string and the method name, so it runs against the shared IAppCache. A failed
 * status or a JSON null body gives an empty list, never null.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using LazyCache;
using Newtonsoft.Json;

namespace Miravia.Application {
    public class StateLookupService : ServiceBase, IStateLookupService {
        private readonly HttpClient _client;

        public StateLookupService(IHttpClientFactory clientFactory, IAppCache cacheService) : base(cacheService) {
            _client = clientFactory.CreateClient(HttpClients.Middleware);
        }

        public async Task<List<State>> GetAllAsync() {
            return await this.GetOrAddAsync(async () => {
                return await GetAllInternalAsync();
            }, "", nameof(GetAllAsync));
        }

        private async Task<List<State>> GetAllInternalAsync() {
            List<State> ret = null;
            try {
                var apiResponse = await _client.GetAsync("vpa/states");
                if (apiResponse.IsSuccessStatusCode) {
                    ret = JsonConvert.DeserializeObject<List<State>>(
                        await apiResponse.Content.ReadAsStringAsync());
                }
            } finally {
                // The finally block turns a null result into an empty list. If the request or
                // deserialization throws, the empty list is still assigned, but the exception
                // propagates and nothing is returned.
                if (ret == null) {
                    ret = new List<State>();
                }
            }

            return ret;
        }
    }
}
