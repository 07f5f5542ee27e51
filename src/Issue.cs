/*
 * Describes a common issue as the middleware returns it, mapping JSON names onto properties; its
 * solution details list holds pairs of description and image.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Miravia.Application {
    public class Issue {
        [JsonProperty("name")]
        public string IssueName { get; set; }

        [JsonProperty("content")]
        public string IssueContent { get; set; }

        [JsonProperty("customUrl")]
        public string CustomURL { get; set; }

        [JsonProperty("imageUrl")]
        public string Image { get; set; }

        [JsonProperty("solutionHeader")]
        public string SolutionHeader { get; set; }

        [JsonProperty("solutionDetails")]
        public List<SolutionDetail> Details { get; set; }
    }
}
