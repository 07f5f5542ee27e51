/*
 * Loads the list of journeys, each with its insights, from the middleware API. GetAllAsync passes
 * the loader, an empty string and its own name to the inherited GetOrAddAsync. A non-success
 * status yields an empty list. The JsonProperty attributes map the lowercase JSON keys onto the
 * DTO property names.
 */
using LazyCache;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public class JourneyService : ServiceBase, IJourneyService
    {
        private readonly HttpClient _client;

        public JourneyService(IHttpClientFactory clientFactory, IAppCache cacheService) : base(cacheService)
        {
            _client = clientFactory.CreateClient(HttpClients.Middleware);
        }

        public async Task<List<JourneyDto>> GetAllAsync()
        {
            return await GetOrAddAsync(async () => await GetAllInternalAsync(), "", (nameof(GetAllAsync)));
        }

        private async Task<List<JourneyDto>> GetAllInternalAsync()
        {
            List<JourneyDto> ret = null;

            try
            {
                var response = await _client.GetAsync("vpa/journeys");
                // A non-success status, or a body that deserializes to null, leaves ret null, and
                // the finally block replaces it with an empty list. Exceptions still propagate
                // after the finally block runs.
                if (response.IsSuccessStatusCode) ret = JsonConvert.DeserializeObject<List<JourneyDto>>(await response.Content.ReadAsStringAsync());
            }
            finally
            {
                if (ret == null) ret = new List<JourneyDto>();
            }

            return ret;
        }
    }

    public class JourneyDto
    {
        /// <summary>
        /// Maps the JSON key "name" onto JourneyName, so the property can be renamed without
        /// changing the wire format.
        /// </summary>
        [JsonProperty(@"name")]
        public string JourneyName { get; set; }

        [JsonProperty(@"code")]
        public string JourneyCode { get; set; }

        /// <summary>
        /// Insights starts as an empty list, so a journey whose JSON has no insights key still has
        /// a usable list.
        /// </summary>
        [JsonProperty(@"insights")]
        public List<InsightDto> Insights { get; set; } = new List<InsightDto>();
    }

    public class InsightDto
    {
        [JsonProperty(@"name")]
        public string InsightName { get; set; }

        [JsonProperty(@"myth")]
        public string InsightMyth { get; set; }

        [JsonProperty(@"fact")]
        public string InsightFact { get; set; }
    }
}
