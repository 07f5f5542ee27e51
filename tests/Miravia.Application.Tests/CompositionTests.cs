/*
 * Tests the dependency-injection setup and the caching base class. The first test resolves each
 * closed service type that AddApplication registers and checks that the three named HTTP clients
 * take their base addresses from the configuration classes. The second shows that a ServiceBase
 * subclass runs its factory once when caching, and on every call with DisableCaching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using LazyCache;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Miravia.Application.Tests
{
    public class CompositionTests
    {
        [Fact]
        public void EveryRegisteredServiceResolves()
        {
            var services = new ServiceCollection().AddApplication();
            var provider = services.BuildServiceProvider();

            // Open generic registrations are skipped because GetRequiredService cannot resolve a
            // type with unbound parameters.
            foreach (var descriptor in services.Where(d => !d.ServiceType.IsGenericTypeDefinition))
                Assert.NotNull(provider.GetRequiredService(descriptor.ServiceType));

            var factory = provider.GetRequiredService<IHttpClientFactory>();
            Assert.Equal(new Uri(MiddlewareConfiguration.MiddlewareBaseUrl), factory.CreateClient(HttpClients.Middleware).BaseAddress);
            Assert.Equal(new Uri(HawkConfiguration.HawksearchBaseUrl), factory.CreateClient(HttpClients.Hawksearch).BaseAddress);
            Assert.Equal(new Uri(HawkConfiguration.HawksearchTrackingBaseUrl), factory.CreateClient(HttpClients.HawksearchTracking).BaseAddress);
        }

        private class CountingService : ServiceBase
        {
            public int Calls;

            public CountingService(IAppCache cache) : base(cache) { }

            public CountingService(ServiceCachingBehavior behavior, IAppCache cache) : base(behavior, cache) { }

            /// <summary>
            /// The factory increments Calls and returns its new value in a fresh list, so the list
            /// shows which call produced it.
            /// </summary>
            public Task<List<int>> GetAsync() => GetOrAddAsync(() => Task.FromResult(new List<int> { ++Calls }));
        }

        [Fact]
        public async Task ServiceBaseCachesByDefaultAndCallsThroughWhenDisabled()
        {
            var cache = Services.Create().GetRequiredService<IAppCache>();

            var cached = new CountingService(cache);
            await cached.GetAsync();
            Assert.Equal(new List<int> { 1 }, await cached.GetAsync());
            Assert.Equal(1, cached.Calls);

            var uncached = new CountingService(ServiceCachingBehavior.DisableCaching, cache);
            await uncached.GetAsync();
            // This instance's counter starts at 0, so getting 2 on the second call shows the
            // factory ran both times.
            Assert.Equal(new List<int> { 2 }, await uncached.GetAsync());
        }
    }
}
