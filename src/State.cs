/*
 * A state's name and code, mapped from the JSON name and code fields.
 */
using Newtonsoft.Json;

namespace Miravia.Application {
    public class State {
        [JsonProperty("name")]
        public string StateName { get;set; }

        [JsonProperty("code")]
        public string StateCode { get;set; }
    }
}
