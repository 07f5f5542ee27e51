/*
 * Exposes the middleware base URL from app settings, which becomes the middleware client's base
 * address.
 */
using System.Configuration;

namespace Miravia.Application {
    public static class MiddlewareConfiguration {
        public static readonly string MiddlewareBaseUrl = ConfigurationManager.AppSettings[nameof(MiddlewareBaseUrl)];
    }
}
