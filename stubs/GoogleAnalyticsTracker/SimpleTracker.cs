// Stand-in for the analytics tracker package: no analytics service is reached from here, so each
// page-view hit is built as the service would receive it and written as one line to standard
// output instead of being sent. See README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GoogleAnalyticsTracker.Core;
using GoogleAnalyticsTracker.Core.Interface;
using GoogleAnalyticsTracker.Core.TrackerParameters.Interface;

namespace GoogleAnalyticsTracker.Simple
{
    public class SimpleTrackerEnvironment
    {
        public SimpleTrackerEnvironment(string platform, string version, string versionString)
        {
            // The versionString argument is ignored in this stub, unlike the library's environment
            // class, which keeps it as a property.
            Platform = platform;
            Version = version;
        }

        public string Platform { get; }
        public string Version { get; }
    }

    public class SimpleTracker
    {
        private readonly string _trackingAccount;
        private readonly SimpleTrackerEnvironment _environment;

        public SimpleTracker(string trackingAccount, SimpleTrackerEnvironment environment)
        {
            _trackingAccount = trackingAccount;
            _environment = environment;
        }

        public string UserAgent { get; set; }

        public IAnalyticsSession AnalyticsSession { get; set; } = new AnalyticsSession();

        public Task TrackPageViewAsync(string title, string path, IDictionary<int, string> customDimensions)
        {
            var parameters = new PageViewParameters();
            AmendParameters(parameters);

            var hit = new List<KeyValuePair<string, string>>
            {
                new("t", "pageview"),
                new("tid", _trackingAccount),
                new("cid", AnalyticsSession.VisitorId),
                new("dt", title),
                new("dp", path),
                new("an", parameters.ApplicationName),
                new("av", parameters.ApplicationVersion),
                new("ua", UserAgent),
                new("os", $"{_environment.Platform} {_environment.Version}")
            };
            hit.AddRange((customDimensions ?? new Dictionary<int, string>()).Select(d => new KeyValuePair<string, string>("cd" + d.Key, d.Value)));

            Console.WriteLine(string.Join("&", hit.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? ""))));
            return Task.CompletedTask;
        }

        protected virtual void AmendParameters(IGeneralParameters parameters)
        {
        }

        private class PageViewParameters : IGeneralParameters
        {
            public string ApplicationName { get; set; }
            public string ApplicationVersion { get; set; }
        }
    }
}
