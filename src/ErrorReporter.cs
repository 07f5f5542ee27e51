/*
 * Maps an exception to an AppErrorLogRequest with AutoMapper and stamps it with the entry
 * assembly's version. The request is serialized to JSON under the lower-camel names set by
 * JsonProperty and posted to the middleware error log endpoint. The post goes through the
 * middleware HttpClient, so it inherits that client's per-attempt timeout and retry policy.
 */
using System;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Newtonsoft.Json;

namespace Miravia.Application {
    public class ErrorReporter {
        private readonly HttpClient _httpClient;
        private readonly IMapper _mapper;
        private readonly Version _appVersion;

        public ErrorReporter(IHttpClientFactory httpClientFactory, IMapper mapper) {
            _httpClient = httpClientFactory.CreateClient(HttpClients.Middleware);
            _mapper = mapper;
            _appVersion = Assembly.GetEntryAssembly().GetName().Version;
        }

        /// <summary>
        /// The post task is returned without being awaited, so the caller sees its failures and its
        /// response; the response body is never inspected here.
        /// </summary>
        public Task ReportException(Exception exception, CancellationToken cancellationToken = default) {
            var errorLogRequest = _mapper.Map<AppErrorLogRequest>(exception);
            errorLogRequest.AppVersion = _appVersion.ToString();

            var content = new StringContent(JsonConvert.SerializeObject(errorLogRequest), Encoding.UTF8, "application/json");
            return _httpClient.PostAsync("/vpa/app-errorlogs", content, cancellationToken);
        }
    }

    public class AppErrorLogRequest {
        [JsonProperty("exception")]
        public string Exception { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("stackTrace")]
        public string StackTrace { get; set; }

        [JsonProperty("rawException")]
        public string RawException { get; set; }

        [JsonProperty("appVersion")]
        public string AppVersion { get; set; }
    }
}
