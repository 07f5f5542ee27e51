/*
 * Runs the HawkSearch search, autocomplete and tracking services against the server started by
 * Services.WithServer, and checks both their results and the tracking events the server records.
 * Events may be sent in the background, so EventsAsync polls the server's event list until enough
 * matches appear. Each test matches its events on a tracking id, request path or URL unique to the
 * run, since the server keeps events from earlier tests. Visit and visitor ids are checked to be
 * shared across events and across service instances.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Miravia.Application.Tests
{
    public class SearchTests
    {
        private readonly IServiceProvider _services = Services.WithServer();

        private T Get<T>() => _services.GetRequiredService<T>();

        /// <summary>
        /// The events the stand-in received that match, waiting a while for
        /// ones sent in the background.
        /// </summary>
        private async Task<JObject[]> EventsAsync(Func<JObject, bool> match, int expected = 1)
        {
            // GET on api/trackevent through the tracking client lists every event the server has
            // received so far.
            var client = Get<IHttpClientFactory>().CreateClient(HttpClients.HawksearchTracking);
            // Polls up to 51 times, 100 ms apart (about five seconds in all), and returns as soon
            // as the expected number has matched. After the last poll it returns whatever matched,
            // so the caller's assert reports any shortfall. With expected set to 0 it returns
            // after the first poll.
            for (var i = 0; ; i++, await Task.Delay(100))
            {
                var found = JArray.Parse(await client.GetStringAsync("api/trackevent")).Cast<JObject>().Where(match).ToArray();
                if (found.Length >= expected || i == 50) return found;
            }
        }

        /// <summary>
        /// Reads one field of the event's eventData object as a string. A missing field gives null,
        /// which is why some callers use ?. on the result.
        /// </summary>
        private static string Data(JObject e, string field) => (string)e["eventData"][field];

        [Fact]
        public async Task SearchGivesHitsFacetsAndPagingThenItsTrackingEvent()
        {
            var search = Get<IHawkSearchService>();
            // A MaxPerPage of 2 with three matching products gives two pages. The BrandName
            // selection is expected to come back as a selected facet value.
            var request = new SearchRequest { Keyword = "cup", MaxPerPage = 2, ClientGuid = HawkConfiguration.HawksearchClientGuid };
            request.AddSelection(HawkFacets.BrandName, "Clearform");

            var result = await search.GetSearchResultsAsync(request);

            Assert.True(result.Success);
            // Three hits across two pages of two, with the first page holding CC16 and CC24. Facet
            // counts cover all three hits: two cups and one lid.
            Assert.Equal((3, 2, 2), (result.Pagination.NofResults, result.Pagination.NofPages, result.Results.Count));
            Assert.Equal(new[] { "CC16", "CC24" }, result.Results.Select(r => r.GetDocumentValue(HawkDocumentFields.ProductCode)));
            var types = result.Facets.Single(f => f.Field == HawkFacets.ProductType).Values;
            Assert.Equal(new[] { ("Cup", 2), ("Lid", 1) }, types.Select(v => (v.Value, v.Count)));
            Assert.True(result.Facets.Single(f => f.Field == HawkFacets.BrandName).Values.Single().Selected);

            var first = Assert.Single(await EventsAsync(e => Data(e, "TrackingId") == result.TrackingId.ToString()));
            Assert.Equal((HawkSearchTrackingEventType.Search, "1"), ((string)first["eventType"], Data(first, "TypeId")));

            // Repeating the request as a refinement keeps the first search's QueryId but sends
            // TypeId 2. A search for a different keyword gets a new QueryId.
            var refined = await search.GetSearchResultsAsync(request, HawkSearchTrackingTypeId.RefinementSearch);
            var again = Assert.Single(await EventsAsync(e => Data(e, "TrackingId") == refined.TrackingId.ToString()));
            Assert.Equal((Data(first, "QueryId"), "2"), (Data(again, "QueryId"), Data(again, "TypeId")));

            var other = await search.GetSearchResultsAsync(new SearchRequest { Keyword = "flat" });
            var otherEvent = Assert.Single(await EventsAsync(e => Data(e, "TrackingId") == other.TrackingId.ToString()));
            Assert.NotEqual(Data(first, "QueryId"), Data(otherEvent, "QueryId"));
            Assert.Equal("FL98", Assert.Single(other.Results).GetDocumentValue(HawkDocumentFields.ProductCode));
        }

        [Fact]
        public async Task LandingPageAppliesItsPresetSelections()
        {
            // A CustomUrl alone chooses the landing page, whose preset selections narrow the
            // results to these two products.
            var result = await Get<IHawkSearchService>().GetSearchResultsAsync(new SearchRequest { CustomUrl = HawkLandingPages.EarthChoice });
            Assert.Equal(new[] { "HC12", "TB32" }, result.Results.Select(r => r.GetDocumentValue(HawkDocumentFields.ProductCode)));
        }

        [Fact]
        public async Task AutocompleteForAKeyword()
        {
            var result = await Get<IHawkSearchService>().GetData(new AutocompleteRequest { Keyword = "deli", ClientGuid = HawkConfiguration.HawksearchClientGuid });

            var product = Assert.Single(result.Products);
            Assert.Equal(("Hinged Deli Container 8 oz", "HD08", "/images/products/hd08.png"), (product.ProductName, product.Sku, product.Thumb));
            Assert.Equal("Deli", Assert.Single(result.Categories).Value);
            // Count covers the one product and the one category, while ProductCount covers the
            // product alone.
            Assert.Equal((2, 1), (result.Count, result.ProductCount));
        }

        [Fact]
        public async Task PageLoadTakesItsPageTypeFromTheUrl()
        {
            var tracking = Get<HawkSearchTrackingService>();
            // A per-run id in the query string tells this run's events apart from those of earlier
            // runs on the same server.
            var run = Guid.NewGuid();
            // Each URL is paired with the PageTypeId its page-load event should carry. The server
            // is expected to list events in the order they were sent.
            var pages = new[] { ("/product-details/cc16", "1"), ("/products-landing", "2"), ("/my-list", "3"), ("/search", "5") };
            foreach (var (url, _) in pages)
                await tracking.TrackPageLoadAsync(url + "?run=" + run);

            var loads = await EventsAsync(e => Data(e, "RequestPath")?.EndsWith("?run=" + run) == true, pages.Length);
            Assert.Equal(pages.Select(p => p.Item2), loads.Select(e => Data(e, "PageTypeId")));

            Func<JObject, bool> pageLoad = e => (string)e["eventType"] == HawkSearchTrackingEventType.PageLoad;
            // With expected set to 0, each call is a single poll, giving the count before and
            // after the call with an empty URL. Equal counts mean an empty URL sends no page-load
            // event.
            var count = (await EventsAsync(pageLoad, 0)).Length;
            await tracking.TrackPageLoadAsync("");
            Assert.Equal(count, (await EventsAsync(pageLoad, 0)).Length);
        }

        [Fact]
        public async Task ClicksArriveWithTheirDataUnderOneVisitAndVisitor()
        {
            var tracking = Get<HawkSearchTrackingService>();
            var trackingId = Guid.NewGuid();
            // The click carries a product id as its UniqueId, and the autocomplete click carries
            // the tracking id in its URL, so each event can be found on its own.
            await tracking.TrackClickAsync(trackingId, "8ad5f538-74ef-4837-9d65-9437ae3bbf98");
            await tracking.TrackAutocompleteClickAsync("deli", "Hinged Deli Container 8 oz", "/product-details/hd08?click=" + trackingId);

            var click = Assert.Single(await EventsAsync(e => Data(e, "TrackingId") == trackingId.ToString()));
            Assert.Equal((HawkSearchTrackingEventType.Click, "8ad5f538-74ef-4837-9d65-9437ae3bbf98"), ((string)click["eventType"], Data(click, "UniqueId")));
            var autocomplete = Assert.Single(await EventsAsync(e => Data(e, "Url")?.EndsWith(trackingId.ToString()) == true));
            Assert.Equal((HawkSearchTrackingEventType.AutoCompleteClick, "deli", "Hinged Deli Container 8 oz"),
                ((string)autocomplete["eventType"], Data(autocomplete, "Keyword"), Data(autocomplete, "Name")));

            Assert.Equal((string)click["visitId"], (string)autocomplete["visitId"]);
            // Both events carry the VisitId of the StoreContext resolved from this test's
            // provider.
            Assert.Equal(Get<StoreContext>().VisitId.ToString(), (string)click["visitId"]);

            // The visitor id is kept in isolated storage, so new service instances share it.
            var visitorId = await Services.Create().GetRequiredService<HawkSearchVisitorService>().GetVisitorIdAsync();
            Assert.NotEqual(Guid.Empty, visitorId);
            Assert.Equal(visitorId.ToString(), (string)click["visitorId"]);
            // An instance built directly, outside dependency injection, reads the same id.
            Assert.Equal(visitorId, await new HawkSearchVisitorService().GetVisitorIdAsync());
        }
    }
}
