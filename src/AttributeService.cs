/*
 * Fetches the values for an attribute code from the middleware and caches them per code through
 * ServiceBase. GetAttributeValuesByCode wraps the private fetch in GetOrAddAsync with the suffix
 * "code_" plus the code, so each code gets its own cache entry. The fetch returns an empty
 * AttributeValues rather than null when the status fails or the body parses to null.
 */
using GoogleApi.Entities.Common.Enums;
using LazyCache;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public class AttributeValues
    {
        [JsonProperty("values")]
        public List<AttributeValue> Values { get; set; } = new List<AttributeValue>();
    }

    public class AttributeValue
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("mainImage")]
        public string MainImage { get; set; }

        [JsonProperty("backgroundImage")]
        public string BackgroundImage { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("customUrl")]
        public string CustomUrl { get; set; }
    }

    public class AttributeService : ServiceBase, IAttributeService
    {
        private readonly HttpClient _client;
        public AttributeService(IHttpClientFactory httpClientFactory, IAppCache cacheService) : base(cacheService)
        {
            _client = httpClientFactory.CreateClient(HttpClients.Middleware);
        }

        public async Task<AttributeValues> GetAttributeValuesByCode(string code)
        {
            // An empty result from a failed status is cached like a real one, for the full cache
            // duration.
            return await GetOrAddAsync(async () => {
                return await GetAttributeValuesByCodeInternal(code);
            }, "code_" + code);
        }

        private async Task<AttributeValues> GetAttributeValuesByCodeInternal(string code)
        {
            AttributeValues ret = null;
            // Only a failed status or a null parse result becomes an empty object here; with no
            // catch, an exception from the request or the parsing still reaches the caller.
            try
            {
                var response = await _client.GetAsync("vpa/attributes/" + code);
                if (response.IsSuccessStatusCode)
                {
                    ret = JsonConvert.DeserializeObject<AttributeValues>(await response.Content.ReadAsStringAsync());
                }
            }
            finally
            {
                if (ret == null) ret = new AttributeValues();
            }
            return ret;
        }
    }
}
