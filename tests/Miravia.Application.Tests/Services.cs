using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

// Tests share isolated storage, standard output and the stand-in server, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Miravia.Application.Tests
{
    /// <summary>
    /// Builds the services the way the front end does: AddApplication alone.
    /// </summary>
    public static class Services
    {
        private static readonly Lazy<WebApplication> Server = new(() =>
        {
            var app = StandIn.Server.Create(new[] { "--urls", MiddlewareConfiguration.MiddlewareBaseUrl });
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        });

        public static IServiceProvider Create()
        {
            return new ServiceCollection().AddApplication().BuildServiceProvider();
        }

        /// <summary>
        /// The services, with the stand-in server started on the URL of the tests' App.config.
        /// </summary>
        public static IServiceProvider WithServer()
        {
            _ = Server.Value;
            return Create();
        }
    }
}
