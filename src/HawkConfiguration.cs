/*
 * Holds the Hawksearch base addresses and client identifier from app settings. It also holds two
 * user agent templates whose {0} and {1} receive the Windows major and minor version.
 */
using System.Configuration;

namespace Miravia.Application {
    public static class HawkConfiguration {
        public static readonly string HawksearchTrackingBaseUrl = ConfigurationManager.AppSettings[nameof(HawksearchTrackingBaseUrl)];
        public static readonly string HawksearchBaseUrl = ConfigurationManager.AppSettings[nameof(HawksearchBaseUrl)];
        public static readonly string HawksearchClientGuid = ConfigurationManager.AppSettings[nameof(HawksearchClientGuid)];
        /// <summary>
        /// This one is used on 32-bit systems; the 64-bit variant adds the Win64 and x64 tokens.
        /// </summary>
        public static readonly string WINDOWS_32BIT_USER_AGENT_FORMAT = "Mozilla/5.0 (Windows NT {0}.{1}; rv:10.0) Gecko/20100101 Firefox/10.0";
        public static readonly string WINDOWS_64BIT_USER_AGENT_FORMAT = "Mozilla/5.0 (Windows NT {0}.{1}; Win64; x64; rv:10.0) Gecko/20100101 Firefox/10.0";
    }
}
