/*
 * Captures what Tracker writes to standard output while it tracks two screens, then parses each
 * pageview line as a query string. The test checks that a journey code prefixes both the title and
 * the path, that both hits share one client id that parses as a GUID, and that the tracking id
 * comes from AnalyticsConfiguration.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.DependencyInjection;
using Miravia.Application.Analytics;
using Xunit;

namespace Miravia.Application.Tests
{
    public class TrackerTests
    {
        [Fact]
        public async Task TrackScreenSendsTitleAndPathUnderOneVisitorId()
        {
            var tracker = Services.Create().GetRequiredService<Tracker>();
            var output = new StringWriter();
            var console = Console.Out;
            // Console output belongs to the whole process, which is why the tests run one at a
            // time. The finally block restores it even if tracking throws.
            Console.SetOut(output);
            try
            {
                await tracker.TrackScreenAsync(null, "Search");
                await tracker.TrackScreenAsync(Journeys.Journey1, "Search");
            }
            finally
            {
                Console.SetOut(console);
            }

            // Only lines starting with t=pageview are kept. Trim drops the carriage return that
            // splitting on '\n' alone can leave behind.
            var hits = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries)
                .Where(l => l.StartsWith("t=pageview")).Select(l => HttpUtility.ParseQueryString(l.Trim())).ToList();
            Assert.Equal(2, hits.Count);
            Assert.Equal(("Search", "/Search"), (hits[0]["dt"], hits[0]["dp"]));
            Assert.Equal(("J1 - Search", "/J1/Search"), (hits[1]["dt"], hits[1]["dp"]));
            Assert.True(Guid.TryParse(hits[0]["cid"], out _));
            Assert.Equal(hits[0]["cid"], hits[1]["cid"]);
            Assert.Equal(AnalyticsConfiguration.TrackingCode, hits[0]["tid"]);
        }
    }
}
