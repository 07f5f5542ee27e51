/*
 * Parses the retry policy's first delay and retry count and the per-attempt timeout from app
 * settings; a missing or non-numeric value throws on first use.
 */
using System;
using System.Configuration;

namespace Miravia.Application {
    public static class HttpClientConfiguration {
        /// <summary>
        /// Both the first delay and the timeout are read as seconds by TimeSpan.FromSeconds.
        /// </summary>
        public static readonly int HttpClientFirstDelay = Int32.Parse(ConfigurationManager.AppSettings[nameof(HttpClientFirstDelay)]);
        public static readonly int HttpClientRetryCount = Int32.Parse(ConfigurationManager.AppSettings[nameof(HttpClientRetryCount)]);
        public static readonly int HttpClientTimeout = Int32.Parse(ConfigurationManager.AppSettings[nameof(HttpClientTimeout)]);
    }
}
