/*
 * Reads the default caching behavior and the default cache duration from app settings once, when
 * the class is first used.
 */
using System.Configuration;

namespace Miravia.Application {
    public static class CachingConfiguration {
        /// <summary>
        /// Parsed case-insensitively through ToEnum, so a missing or unknown setting throws during
        /// type initialization.
        /// </summary>
        public static readonly ServiceCachingBehavior DefaultCachingBehavior = ConfigurationManager.AppSettings[nameof(DefaultCachingBehavior)].ToEnum<ServiceCachingBehavior>();
        public static readonly double DefaultCacheDuration = double.Parse(ConfigurationManager.AppSettings[nameof(DefaultCacheDuration)]);
    }
}
