/*
 * Posts two kinds of form payloads to the middleware as JSON and hands back the middleware's map
 * of field errors. The request classes share name, email and product fields from FormRequestBase
 * and add their own fields under the JSON names their attributes give. SubmitTakeNextStep and
 * SubmitSamples follow the same steps: serialize, post, read the body, and parse it as a map from
 * field name to messages. Any failure except a TimeoutException is reported in the background and
 * turned into a single "general" entry, so callers treat an empty map as success and a non-empty
 * one as messages to show.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public abstract class FormRequestBase
    {
        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Starts as an empty list, so an unset product list is sent as an empty JSON array rather
        /// than null.
        /// </summary>
        [JsonProperty("products")]
        public List<Guid> Products { get; set; } = new List<Guid>();
    }

    /// <summary>
    /// Serializes the company as "company", whereas GetSamplesRequest sends "companyName", so the
    /// two request types do not produce the same JSON for that field.
    /// </summary>
    public class TakeNextStepRequest : FormRequestBase
    {
        [JsonProperty("company")]
        public string CompanyName { get; set; }

        [JsonProperty("howCanWeHelp")]
        public string HowCanWeHelp { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("workingWithDistributor")]
        public bool WorkingWithDistributor { get; set; }

        [JsonProperty("distributorName")]
        public string DistributorName { get; set; }

        [JsonProperty("locationType")]
        public string LocationType { get; set; }
    }

    /// <summary>
    /// Carries a personal address and a separate set of business address fields beside the
    /// IsBusiness flag.
    /// </summary>
    public class GetSamplesRequest : FormRequestBase
    {
        [JsonProperty("companyName")]
        public string CompanyName { get; set; }

        [JsonProperty("address1")]
        public string Address1 { get; set; }

        [JsonProperty("address2")]
        public string Address2 { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("zipCode")]
        public string ZipCode { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("isBusiness")]
        public bool IsBusiness { get; set; }

        [JsonProperty("businessName")]
        public string BusinessName { get; set; }

        [JsonProperty("businessAddress1")]
        public string BusinessAddress1 { get; set; }

        [JsonProperty("businessAddress2")]
        public string BusinessAddress2 { get; set; }

        [JsonProperty("businessCity")]
        public string BusinessCity { get; set; }

        [JsonProperty("businessState")]
        public string BusinessState { get; set; }

        [JsonProperty("businessZipCode")]
        public string BusinessZipCode { get; set; }


        [JsonProperty("workingWithDistributor")]
        public bool WorkingWithDistributor { get; set; }

        [JsonProperty("distributorName")]
        public string DistributorName { get; set; }

        [JsonProperty("locationType")]
        public string LocationType { get; set; }
    }

    /// <summary>
    /// Adds only a free-text message to the shared name, email and product fields.
    /// </summary>
    public class ShareMyListRequest : FormRequestBase
    {
        [JsonProperty("message")]
        public string Message { get; set; }
    }

    public class FormSubmissionService : IFormSubmissionService
    {
        private readonly HttpClient _client;
        private readonly ErrorReporter _errorReporter;
        public FormSubmissionService(IHttpClientFactory httpClientFactory, ErrorReporter errorReporter)
        {
            _client = httpClientFactory.CreateClient(HttpClients.Middleware);
            _errorReporter = errorReporter;
        }

        public async Task<Dictionary<string, List<string>>> SubmitTakeNextStep(TakeNextStepRequest input)
        {
            // Every exception is raised before or during the parse that would replace this map, so
            // the catch block always adds its entry to this empty instance.
            var Errors = new Dictionary<string, List<string>>();
            try
            {
                var stringPayload = JsonConvert.SerializeObject(input);
                var content = new StringContent(stringPayload, Encoding.UTF8, "application/json");
                var response = await _client.PostAsync("vpa/forms/take-the-next-step", content);
                var data = await response.Content.ReadAsStringAsync();
                // The body is read whatever the status code, because validation errors arrive as
                // the response payload; a failed status with an empty body is a failure.
                if (!response.IsSuccessStatusCode && string.IsNullOrWhiteSpace(data)) response.EnsureSuccessStatusCode();
                // Example: a rejected submission with the body {"email":["Invalid email"]} yields
                // that one-entry map, and a success body of {} yields an empty map.
                Errors = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(data);
            }
            catch (Exception e) when (!(e is TimeoutException))
            {
                // OK. Errors are swallowed as we simply pass in the resulting output to the caller.
                _errorReporter.ReportException(e).ContinueWith(task => {
                    // Runs only when the report itself faults, and the report is not awaited, so a
                    // failing error reporter never changes the submission result.
                    Console.WriteLine($"Error reporting error: {task.Exception}");
                }, TaskContinuationOptions.OnlyOnFaulted);
                // Example: an HTTP 500 with an empty body throws from EnsureSuccessStatusCode and
                // ends here as {"general": ["Unspecified error. Please try again later."]}.
                Errors.Add("general", new List<string>() { "Unspecified error. Please try again later." });
            }
            return Errors;
        }

        /// <summary>
        /// Follows the same flow as SubmitTakeNextStep against the samples-request endpoint, and a
        /// TimeoutException is likewise not caught and reaches the caller.
        /// </summary>
        public async Task<Dictionary<string, List<string>>> SubmitSamples(GetSamplesRequest input)
        {
            var Errors = new Dictionary<string, List<string>>();
            try
            {
                var stringPayload = JsonConvert.SerializeObject(input);
                var content = new StringContent(stringPayload, Encoding.UTF8, "application/json");
                var response = await _client.PostAsync("vpa/forms/samples-request", content);
                var data = await response.Content.ReadAsStringAsync();
                // Parsed regardless of status code; the middleware's error map is passed through
                // as-is, and a failed status with an empty body is a failure.
                if (!response.IsSuccessStatusCode && string.IsNullOrWhiteSpace(data)) response.EnsureSuccessStatusCode();
                Errors = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(data);
            }
            catch (Exception e) when (!(e is TimeoutException))
            {
                // OK. Errors are swallowed as we simply pass in the resulting output to the caller.
                _errorReporter.ReportException(e).ContinueWith(task => {
                    Console.WriteLine($"Error reporting error: {task.Exception}");
                }, TaskContinuationOptions.OnlyOnFaulted);
                Errors.Add("general", new List<string>() { "Unspecified error. Please try again later." });
            }
            return Errors;
        }
    }
}
