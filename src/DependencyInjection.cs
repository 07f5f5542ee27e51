/*
 * Registers the application's services: one shared LazyCache cache, AutoMapper profiles from this
 * assembly, singleton state and reporting objects, transient lookup services, and three named
 * HttpClients. Each client takes its base address from configuration, turns off HttpClient's own
 * timeout, and sends through HttpClientTimeoutHandler wrapped by a Polly retry policy. Because the
 * policy sits outside the timeout handler, every attempt gets its own timeout, and the
 * TimeoutException it raises triggers a retry.
 */
using System;
using System.Net.Http;
using LazyCache;
using Microsoft.Extensions.DependencyInjection;
using Miravia.Application.Analytics;
using Polly;
using Polly.Contrib.WaitAndRetry;
using Polly.Extensions.Http;

namespace Miravia.Application {
    public static class DependencyInjection {
        public static IServiceCollection AddApplication(this IServiceCollection services) {
            // Registered as a singleton, so this one cache is shared by every IAppCache consumer
            // and outlives each transient service instance.
            services.AddSingleton<IAppCache, CachingService>();
            services.AddAutoMapper(typeof(DependencyInjection).Assembly);

            // Every consumer receives the same instances of these for the container's lifetime.
            services.AddSingleton<StoreContext>();
            services.AddSingleton<Tracker>();
            services.AddSingleton<ErrorReporter>();
            services.AddSingleton<HawkSearchTrackingService>();
            services.AddSingleton<HawkSearchVisitorService>();

            // A new instance is created on each resolution, so anything that must outlive one
            // instance has to live in IAppCache.
            services.AddTransient<IStateLookupService, StateLookupService>();
            services.AddTransient<IHawkSearchService, HawkSearchService>();
            services.AddTransient<IProductLookupService, ProductLookupService>();
            services.AddTransient<IContentLookupService, ContentLookupService>();
            services.AddTransient<ISavedItemsService, SavedItemsService>();
            services.AddTransient<IJourneyService, JourneyService>();
            services.AddTransient<IFormSubmissionService, FormSubmissionService>();
            services.AddTransient<IAttributeService, AttributeService>();
            services.AddTransient<IGuidedQuestionService, GuidedQuestionService>();
            services.AddTransient<IIssueService, IssueService>();
            services.AddTransient<IGooglePlacesService, GooglePlacesService>();

            services.AddHttpClient(HttpClients.Middleware, client => {
                client.BaseAddress = new Uri(MiddlewareConfiguration.MiddlewareBaseUrl);
                // This is infinite because a finite client timeout would cap the total time across
                // all retries; the handler limits each attempt instead.
                client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
            })
            .ConfigurePrimaryHttpMessageHandler(() => new HttpClientTimeoutHandler())
            .AddPolicyHandler(GetRetryPolicy()); // PolicyHttpMessageHandler, always goes last

            services.AddHttpClient(HttpClients.Hawksearch, client => {
                client.BaseAddress = new Uri(HawkConfiguration.HawksearchBaseUrl);
                client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
            })
            .ConfigurePrimaryHttpMessageHandler(() => new HttpClientTimeoutHandler())
            .AddPolicyHandler(GetRetryPolicy()); // PolicyHttpMessageHandler, always goes last

            services.AddHttpClient(HttpClients.HawksearchTracking, client => {
                client.BaseAddress = new Uri(HawkConfiguration.HawksearchTrackingBaseUrl);					
				// The existing User-Agent is removed first, because Add would otherwise append a
				// second value.
				client.DefaultRequestHeaders.Remove("User-Agent");
				// The format is chosen by OS bitness and filled with the Windows major and minor
				// version; for example, 10 and 0 give NT 10.0.
				if (Environment.Is64BitOperatingSystem)
				{
					client.DefaultRequestHeaders.Add("User-Agent",
				string.Format(HawkConfiguration.WINDOWS_64BIT_USER_AGENT_FORMAT,
						Environment.OSVersion.Version.Major,
						Environment.OSVersion.Version.Minor));
				}
				else
				{
					client.DefaultRequestHeaders.Add("User-Agent",
						string.Format(HawkConfiguration.WINDOWS_32BIT_USER_AGENT_FORMAT,
							Environment.OSVersion.Version.Major,
							Environment.OSVersion.Version.Minor));  
				}

                client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
            })
            .ConfigurePrimaryHttpMessageHandler(() => new HttpClientTimeoutHandler())
            .AddPolicyHandler(GetRetryPolicy()); // PolicyHttpMessageHandler, always goes last

            return services;
        }

        private static IAsyncPolicy<HttpResponseMessage> GetRetryPolicy() {
            // With a first delay of 1 second and a retry count of 3, this gives three jittered
            // waits whose median starts near 1 second and grows from there.
            var delay =
                Backoff.DecorrelatedJitterBackoffV2(medianFirstRetryDelay: TimeSpan.FromSeconds(HttpClientConfiguration.HttpClientFirstDelay), HttpClientConfiguration.HttpClientRetryCount);

            // Retries on HttpRequestException, 5xx and 408 responses, and on the handler's
            // TimeoutException. Any other outcome is returned after the first attempt.
            return HttpPolicyExtensions
                .HandleTransientHttpError()
                .Or<TimeoutException>()
                .WaitAndRetryAsync(delay, onRetry: OnRetry);
        }

        private static void OnRetry(DelegateResult<HttpResponseMessage> result, TimeSpan sleepDuration, int retryCount, Context pollyContext) {
        }
    }
}
