/*
 * Checks the retry and timeout behaviour of the Middleware named client, and how the form service
 * handles a bare server error, against a WebApplication that the class starts itself on a fixed
 * local port. xUnit creates a new instance for each test, so every test gets its own listener and
 * call counters that start at zero. InitializeAsync maps the three endpoints and starts listening
 * before the test runs, and DisposeAsync stops the listener afterwards. The endpoints count their
 * calls with Interlocked because requests are handled on pool threads.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Miravia.Application.Tests
{
    /// <summary>
    /// The named clients against a listener of the test's own, called by absolute URL or as the
    /// Middleware base URL.
    /// </summary>
    public class HttpClientPolicyTests : IAsyncLifetime
    {
        private const string Url = "http://127.0.0.1:5082";
        private readonly WebApplication _listener = WebApplication.Create(new[] { "--urls", Url });
        private int _flakyCalls;
        private int _slowCalls;

        /// <summary>
        /// Built from AddApplication alone, so the retry and timeout behaviour under test is
        /// whatever AddApplication registers for the Middleware client.
        /// </summary>
        private readonly HttpClient _client = Services.Create().GetRequiredService<IHttpClientFactory>().CreateClient(HttpClients.Middleware);

        public Task InitializeAsync()
        {
            // Answers 503 to the first HttpClientRetryCount calls and 200 after that. With a retry
            // count of 3, calls 1 to 3 get 503 and call 4 succeeds, so success needs every retry
            // to be taken.
            _listener.MapGet("/flaky", () => Interlocked.Increment(ref _flakyCalls) <= HttpClientConfiguration.HttpClientRetryCount ? Results.StatusCode(503) : Results.Ok());
            _listener.MapGet("/slow", async (HttpContext context) =>
            {
                Interlocked.Increment(ref _slowCalls);
                // Waits three seconds longer than the configured timeout, so every attempt times
                // out. RequestAborted ends the delay as soon as the client gives up.
                await Task.Delay(TimeSpan.FromSeconds(HttpClientConfiguration.HttpClientTimeout + 3), context.RequestAborted);
            });
            _listener.MapPost("/vpa/forms/{form}", () => Results.StatusCode(500));
            return _listener.StartAsync();
        }

        public async Task DisposeAsync() => await _listener.DisposeAsync();

        [Fact]
        public async Task A5xxAnswerIsRetriedUpToTheRetryCount()
        {
            (await _client.GetAsync(Url + "/flaky")).EnsureSuccessStatusCode();
            // One first attempt plus HttpClientRetryCount retries. Fewer retries would leave the
            // last answer a 503.
            Assert.Equal(HttpClientConfiguration.HttpClientRetryCount + 1, _flakyCalls);
        }

        [Fact]
        public async Task ARequestThatOutlastsTheTimeoutEndsInTimeoutException()
        {
            // The timeout reaches the caller as TimeoutException, and only after each retry has
            // also timed out.
            await Assert.ThrowsAsync<TimeoutException>(() => _client.GetAsync(Url + "/slow"));
            Assert.Equal(HttpClientConfiguration.HttpClientRetryCount + 1, _slowCalls);
        }

        [Fact]
        public async Task AFormThatEndsInAServerErrorWithNoBodyGivesAGeneralError()
        {
            var services = new ServiceCollection().AddApplication();
            // Registered after AddApplication, this points the Middleware client's base address at
            // this listener, so relative form paths reach the /vpa/forms route.
            services.AddHttpClient(HttpClients.Middleware, client => client.BaseAddress = new Uri(Url + "/"));
            var forms = services.BuildServiceProvider().GetRequiredService<IFormSubmissionService>();

            // A 500 with no body is expected to map to the single key "general" for both kinds of
            // form.
            Assert.Equal(new[] { "general" }, (await forms.SubmitTakeNextStep(new TakeNextStepRequest())).Keys);
            Assert.Equal(new[] { "general" }, (await forms.SubmitSamples(new GetSamplesRequest())).Keys);
        }
    }
}
