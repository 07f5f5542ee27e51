/*
 * Enforces a per-attempt timeout inside the HttpClient pipeline. It links the caller's token to a
 * source that cancels after Timeout, then turns that timer's cancellation into a TimeoutException,
 * which the retry policy treats as retryable.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Miravia.Application {
    public class HttpClientTimeoutHandler : DelegatingHandler {
		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(HttpClientConfiguration.HttpClientTimeout);

        public HttpClientTimeoutHandler() : base(new HttpClientHandler()) {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) {
            // The linked source is disposed after each send, so its timer does not outlive the
            // request.
            using (var cts = GetCancellationTokenSource(request, cancellationToken)) {
                try {
                    return await base.SendAsync(request, cts?.Token ?? cancellationToken);
                } catch (OperationCanceledException oce) when (!cancellationToken.IsCancellationRequested) {
                    throw new TimeoutException("The http request timed out", oce);
                }
            }
        }

        private CancellationTokenSource GetCancellationTokenSource(HttpRequestMessage request, CancellationToken cancellationToken) {
            var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            cts.CancelAfter(Timeout);

            return cts;
        }
    }
}
