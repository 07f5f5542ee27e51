/*
 * Loads guided-question categories and the questions for one category from the middleware, caching
 * each through ServiceBase. The public methods only choose the cache key and delegate to private
 * fetchers. The fetchers return an empty list instead of null when the status fails or the body
 * parses to null. All categories share a single cache entry for the service, while questions are
 * cached per id.
 */
using LazyCache;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public class GuidedQuestion
    {

        [JsonProperty("image")]
        public string Image { get; set; }

        [JsonProperty("question")]
        public string AskingQuestion { get; set; }

        [JsonProperty("parentOption")]
        public string ParentOption { get; set; }

        [JsonProperty("sortOrder")]
        public int SortOrder { get; set; }

        /// <summary>
        /// Defaults to an empty list, so a question whose JSON has no "options" property still has
        /// a usable list.
        /// </summary>
        [JsonProperty("options")]
        public List<GuidedQuestionOption> Options { get; set; } = new List<GuidedQuestionOption>();
    }

    public class GuidedQuestionOption
    {
        [JsonProperty("name")]
        public string Option { get; set; }

        [JsonProperty("includeAllOptions")]
        public bool IncludeAllOptions { get; set; } = false;

        [JsonProperty("values")]
        public List<string> Values { get; set; } = new List<string>();
    }

    public class GuidedQuestionCategory
    {
        [JsonProperty("id")]
        public Guid CategoryID { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("customUrl")]
        public string CustomURL { get; set; }

        [JsonProperty("imageUrl")]
        public string Image { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }
    }

    public class GuidedQuestionService : ServiceBase, IGuidedQuestionService
    {
        private readonly HttpClient _client;
        public GuidedQuestionService(IHttpClientFactory httpClientFactory, IAppCache appCache) : base(appCache)
        {
            _client = httpClientFactory.CreateClient(HttpClients.Middleware);
        }

        public async Task<List<GuidedQuestionCategory>> GetCategoriesAsync()
        {
            // No key suffix is passed, so every call shares one entry keyed only by the type and
            // method name.
            return await GetOrAddAsync(async () => {
                return await GetCategoriesInternal();
            });
        }

        private async Task<List<GuidedQuestionCategory>> GetCategoriesInternal() {
            List<GuidedQuestionCategory> ret = null;
            // With no catch block, an exception from the request or the parsing still reaches the
            // caller.
            try
            {
                var response = await _client.GetAsync($"vpa/guided-questions/categories");
                if (response.IsSuccessStatusCode)
                {
                    ret = JsonConvert.DeserializeObject<List<GuidedQuestionCategory>>(await response.Content.ReadAsStringAsync());
                }
                
            }
            finally
            {
                if (ret == null) ret = new List<GuidedQuestionCategory>();
            }
            return ret;
        }

        public async Task<List<GuidedQuestion>> GetQuestionsAsync(Guid id)
        {
            // Example: the id 0f8fad5b-d9cb-469f-a165-70867728950e gives the suffix
            // "id_0f8fad5b-d9cb-469f-a165-70867728950e", so each category has its own entry, and
            // an empty list from a failed request is cached like a real one.
            return await GetOrAddAsync(async () => {
                return await GetQuestionsInternalAsync(id);
            }, $"id_{id}");
        } 

        private async Task<List<GuidedQuestion>> GetQuestionsInternalAsync(Guid id)
        {
            List<GuidedQuestion> ret = null;
            try
            {
                var response = await _client.GetAsync($"vpa/guided-questions/{id}");
                if (response.IsSuccessStatusCode)
                {
                    ret = JsonConvert.DeserializeObject<List<GuidedQuestion>>(await response.Content.ReadAsStringAsync());
                }
            }
            finally
            {
                // This also covers a body of JSON null, which deserializes to null.
                if (ret == null) ret = new List<GuidedQuestion>();
            }
            return ret;
        }
    }
}
