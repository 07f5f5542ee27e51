// Stand-in for the analytics tracker package, which no registry here serves: only the types and
// members that src/ uses, written from those callers. See README.md.
using GoogleAnalyticsTracker.Core.Interface;

namespace GoogleAnalyticsTracker.Core.Interface
{
    public interface IAnalyticsSession
    {
        /// <summary>The id that every hit of this session reports as its visitor.</summary>
        string VisitorId { get; }
    }
}

namespace GoogleAnalyticsTracker.Core.TrackerParameters.Interface
{
    public interface IGeneralParameters
    {
        string ApplicationName { get; set; }
        string ApplicationVersion { get; set; }
    }
}

namespace GoogleAnalyticsTracker.Core
{
    public class AnalyticsSession : IAnalyticsSession
    {
        private readonly string _visitorId = System.Guid.NewGuid().ToString();

        public string VisitorId => GetUniqueVisitorId();

        protected virtual string GetUniqueVisitorId() => _visitorId;
    }
}
