/*
 * Sends HawkSearch tracking events for page loads, searches, result clicks and autocomplete
 * clicks. Each public method builds its event data object. GetTrackingRequestAsync serializes that
 * object to JSON, Base64-encodes it and wraps it with the client guid, visitor id and visit id,
 * and SendTrackingRequestAsync posts the result to the tracking endpoint. The visitor id is
 * fetched once per service instance. The visit id, current query id and last search keyword live
 * in the shared StoreContext, so calls that use the same context share them. A non-success status
 * from the endpoint is not raised as an error.
 */
using Newtonsoft.Json;
using Miravia.Application;
using Miravia.Application.HawkSearch;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public class HawkSearchTrackingService
    {
        private readonly HttpClient _client;
        private readonly HawkSearchVisitorService _visitorService;
        private readonly StoreContext _storeContext;

        /// <summary>
        /// Guid.Empty means the visitor id has not been fetched yet.
        /// </summary>
        private Guid _visitorId { get; set; }

        public HawkSearchTrackingService(HawkSearchVisitorService visitorService, StoreContext storeContext, IHttpClientFactory clientFactory)
        {
            _visitorService = visitorService;
            _storeContext = storeContext;
            _client = clientFactory.CreateClient(HttpClients.HawksearchTracking);
        }

        public async Task TrackPageLoadAsync(string pageUrl)
        {
            if (string.IsNullOrEmpty(pageUrl))
                return;

            var eventData = new HawkSearchTrackingPageLoadEventData
            {
                PageTypeId = GetPageType(pageUrl),
                RequestPath = pageUrl
            };

            var request = await GetTrackingRequestAsync(HawkSearchTrackingEventType.PageLoad, eventData);

            await SendTrackingRequestAsync(request);
        }

        public async Task TrackSearchAsync(string TrackingId, SearchRequest searchRequest, HawkSearchTrackingTypeId hawkSearchTrackingTypeId)
        {
            // A new query id is issued when there is none yet or when the keyword or custom URL
            // differs from the last search; repeated requests for the same keyword and URL keep
            // the same id. searchRequest must be non-null because its fields are read here.
            if (_storeContext.QueryId == default(Guid) ||
                _storeContext.HawkSearchKeyWord == null ||
                _storeContext.HawkSearchKeyWord.CustomUrl != searchRequest.CustomUrl ||
                _storeContext.HawkSearchKeyWord.Keyword != searchRequest.Keyword)
            {
                _storeContext.QueryId = Guid.NewGuid();
                // we should store the new customkeyword in this page.
                _storeContext.HawkSearchKeyWord = new SearchKeyword()
                {
                    CustomUrl = searchRequest.CustomUrl,
                    Keyword = searchRequest.Keyword
                };
            }

            var eventData = new HawkSearchTrackingSearchEventData
            {
                TrackingId = TrackingId,
                QueryId = _storeContext.QueryId,
                TypeId = ((int)hawkSearchTrackingTypeId).ToString()
            };

            var request = await GetTrackingRequestAsync(HawkSearchTrackingEventType.Search, eventData);

            await SendTrackingRequestAsync(request);
        }

        public async Task TrackClickAsync(Guid searchTrackingId, string uniqueId)
        {
            var eventData = new HawkSearchTrackingClickEventData
            {
                TrackingId = searchTrackingId,
                UniqueId = uniqueId
            };
            var request = await GetTrackingRequestAsync(HawkSearchTrackingEventType.Click, eventData);
            await SendTrackingRequestAsync(request);
        }

        public async Task TrackAutocompleteClickAsync(string keyword, string name, string url)
        {
            var eventData = new HawkSearchTrackingAutocompleteEventData
            {
                Keyword = keyword,
                Name = name,
                Url = url
            };
            var request = await GetTrackingRequestAsync(HawkSearchTrackingEventType.AutoCompleteClick, eventData);
            await SendTrackingRequestAsync(request);
        }

        private async Task SendTrackingRequestAsync(HawkSearchTrackingRequest request)
        {
            var jsonRequest = JsonConvert.SerializeObject(request);
            var content = new StringContent(jsonRequest, Encoding.UTF8, "application/json");
            var response = await _client.PostAsync("api/trackevent", content);
            // The error body is read and discarded and no exception is raised for a failed status,
            // so a tracking failure does not interrupt the caller.
            if (!response.IsSuccessStatusCode)
            {
                await response.Content.ReadAsStringAsync();
            }
        }

        private int GetPageType(string pageUrl)
        {
            // Checks run in order and the first match wins, using a case-insensitive substring
            // test: "/landing/product-details/x" counts as a product details page, not a landing
            // page.
            if (pageUrl.Contains("product-details", StringComparison.OrdinalIgnoreCase))
            {
                return (int)HawkSearchTrackingPageTypeId.ProductDetailsPage;
            }
            else if (pageUrl.Contains("landing", StringComparison.OrdinalIgnoreCase))
            {
                return (int)HawkSearchTrackingPageTypeId.LandingPage;
            }
            else if (pageUrl.Contains("my-list", StringComparison.OrdinalIgnoreCase))
            {
                return (int)HawkSearchTrackingPageTypeId.ShoppingCartPage;
            }
            return (int)HawkSearchTrackingPageTypeId.AllOtherPageTypes;
        }

        /// <summary>
        /// Resolves the visitor id before the visit id. The event data becomes the Base64 form of
        /// its JSON; for example, {"a":1} encodes to eyJhIjoxfQ==.
        /// </summary>
        private async Task<HawkSearchTrackingRequest> GetTrackingRequestAsync(string eventType, object eventData)
        {
            Guid visitorId = await getVisitorId();
            Guid visitId = getVisitId();

            var base64EncodedData = Base64Encode(eventData);
            return new HawkSearchTrackingRequest
            {
                ClientGuid = HawkConfiguration.HawksearchClientGuid,
                EventType = eventType,
                EventData = base64EncodedData,
                VisitId = visitId,
                VisitorId = visitorId
            };
        }

        private string Base64Encode(object eventData)
        {
            var jsonString = JsonConvert.SerializeObject(eventData);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(jsonString));
        }

        private async Task<Guid> getVisitorId()
        {
            // If the visitor service returns Guid.Empty, it is asked again on the next event.
            if (_visitorId == default(Guid))
            {
                _visitorId = await _visitorService.GetVisitorIdAsync();
            }
            return _visitorId;
        }

        private Guid getVisitId()
        {
            // The visit id is created on first use and stored in StoreContext, so every event
            // sharing that context reports the same visit.
            if (_storeContext.VisitId == default(Guid))
            {
                _storeContext.VisitId = Guid.NewGuid();
            }
            return _storeContext.VisitId;
        }
    }
}
