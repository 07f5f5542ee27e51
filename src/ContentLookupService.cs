/*
 * Fetches one content item by code from the middleware API through the named middleware
 * HttpClient. A null or empty code, or an unsuccessful status, gives an empty ContentDto;
 * otherwise the JSON body is deserialized.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Miravia.Application {
    public class ContentLookupService : IContentLookupService {
        private readonly HttpClient _client;

        public ContentLookupService(IHttpClientFactory clientFactory) {
            _client = clientFactory.CreateClient(HttpClients.Middleware);
        }

        public async Task<ContentDto> GetByCodeAsync(string contentCode) {
            if (String.IsNullOrEmpty(contentCode)) {
                return new ContentDto();
            }

            var apiResponse = await _client.GetAsync("vpa/contents/" + contentCode);
            if (!apiResponse.IsSuccessStatusCode) {
                return new ContentDto();
            }

            // A response body that is the JSON literal null deserializes to null, so callers can
            // still receive null.
            return JsonConvert.DeserializeObject<ContentDto>(
                                await apiResponse.Content.ReadAsStringAsync());
        }
    }
}
