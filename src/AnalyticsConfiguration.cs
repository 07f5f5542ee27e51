/*
 * Exposes the analytics tracking code, read from app settings once when the class is first used.
 */
using System.Configuration;

namespace Miravia.Application {
    public static class AnalyticsConfiguration {
        public static readonly string TrackingCode = ConfigurationManager.AppSettings["GoogleAnalyticsTrackingCode"];
    }
}
