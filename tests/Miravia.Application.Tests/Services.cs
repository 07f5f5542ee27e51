using System;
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
        public static IServiceProvider Create()
        {
            return new ServiceCollection().AddApplication().BuildServiceProvider();
        }
    }
}
