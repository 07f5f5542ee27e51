/*
 * One solution entry of an issue, mapping the JSON description and imageUrl fields onto
 * properties.
 */
using Newtonsoft.Json;

namespace Miravia.Application {
    public class SolutionDetail {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("imageUrl")]
        public string Image { get; set; }
    }
}
