/*
 * Defines the request and response shapes for product search and autocomplete, and a service that
 * posts them as JSON to the search API through a named HttpClient. A SearchRequest is serialized
 * whole, including its base keyword, facet selections, client data and SmartBar flags. The reply
 * is deserialized into SearchResult, whose nested pagination, sorting, facets and results mirror
 * the response. Neither service method returns null after a non-success status, because each falls
 * back to an empty result object. Exceptions from the HTTP call or from deserialization still
 * propagate once the finally block has run. Search tracking is started on every search attempt and
 * is not awaited.
 */
using LazyCache;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Miravia.Application
{
    /// <summary>
    /// With default JsonConvert settings, every public property here and in SearchKeyword becomes a
    /// JSON key of the request body, so renaming a property changes the wire format.
    /// </summary>
    public class SearchRequest : SearchKeyword
    {
        public string ClientGuid { get; set; }
        public int PageId { get; set; } = 0;
        /// <summary>
        /// PageNo and MaxPerPage are nullable, so when they are left unset they serialize as null
        /// instead of 0.
        /// </summary>
        public int? PageNo { get; set; }
        public int? MaxPerPage { get; set; }
        public string SortBy { get; set; }
        public string SortingSetCode { get; set; }
        /// <summary>
        /// Maps each facet name to the values selected for it. It starts empty so AddSelection can
        /// write without a null check.
        /// </summary>
        public Dictionary<string, List<string>> FacetSelections { get; set; } = new Dictionary<string, List<string>>();
        public ClientData ClientData { get; set; } = new ClientData();
        public string SearchWithin { get; set; }
        public string[] FacetOverride { get; set; }
        public string[] FieldOverride { get; set; }
        public bool IsInPreview { get; set; } = false;
        public bool Is100CoverageTurnedOn { get; set; } = false;
        public string ExplainDocId { get; set; }
        public SmartBar SmartBar { get; set; } = new SmartBar();

        /// <summary>
        /// Creates the facet's list the first time that facet is used, then appends to it.
        /// Duplicates are kept, so calling AddSelection("color", "red") twice stores ["red",
        /// "red"]. A null facet throws, because Dictionary rejects null keys.
        /// </summary>
        public void AddSelection(string facet, string facetValue)
        {
            if (!FacetSelections.TryGetValue(facet, out var values))
            {
                values = new List<string>();
                FacetSelections[facet] = values;
            }
            // values is the same list instance that is stored in the dictionary, so appending here
            // updates FacetSelections directly.
            values.Add(facetValue);
        }
    }

    public class SearchKeyword
    {
        public string Keyword { get; set; }
        public string CustomUrl { get; set; }
    }

    /// <summary>
    /// The collections start empty so that the fallback result built by the service has no null
    /// lists. Deserialization replaces them with whatever the response contains.
    /// </summary>
    public class SearchResult
    {
        public bool Success { get; set; }
        public Pagination Pagination { get; set; }
        public string Keyword { get; set; }
        public string AdjustedKeyword { get; set; }
        public Sorting Sorting { get; set; }
        public string Prev { get; set; }
        public string Next { get; set; }
        public List<VisitorTarget> VisitorTargets { get; set; } = new List<VisitorTarget>();
        public List<Result> Results { get; set; } = new List<Result>();
        public List<Facet> Facets { get; set; } = new List<Facet>();
        /// <summary>
        /// After each search this id is converted to a string and passed to the tracking service.
        /// On a failed search it keeps its default value.
        /// </summary>
        public Guid TrackingId { get; set; }
        public Dictionary<string, SelectionFacet> Selections { get; set; } = new Dictionary<string, SelectionFacet>();
    }

    [DebuggerDisplay("Facet - {Name} ({Field})")]
    public class Facet
    {
        public int FacetId { get; set; }
        public string Name { get; set; }
        public string Field { get; set; }
        public string FieldType { get; set; }
        public string FacetType { get; set; }
        public string DisplayType { get; set; }
        public int MaxCount { get; set; }
        public int MinHitCount { get; set; }
        public string ParamName { get; set; }
        public string SortBy { get; set; }
        public bool ExpandSelection { get; set; }
        public bool IsNumeric { get; set; }
        public bool IsCurrency { get; set; }
        public bool IsCollapsible { get; set; }
        public bool IsCollapsedDefault { get; set; }
        public bool IsVisible { get; set; }
        public string CurrencySymbol { get; set; }
        public bool IsSearch { get; set; }
        public int ScrollHeight { get; set; }
        public int ScrollThreshold { get; set; }
        public int TruncateThreshold { get; set; }
        public int SearchThreshold { get; set; }
        public string Tooltip { get; set; }
        public bool AlwaysVisible { get; set; }
        public int SortOrder { get; set; }
        public int NofVisible { get; set; }
        public int FacetRangeDisplayType { get; set; }
        public bool PreloadChildren { get; set; }
        public bool ShowSliderInputs { get; set; }
        public int Height { get; set; }
        public List<object> SwatchData { get; set; } = new List<object>();
        public List<object> Ranges { get; set; } = new List<object>();
        public List<FacetValue> Values { get; set; } = new List<FacetValue>();
    }

    [DebuggerDisplay("FacetValue - {Label} ({Value})")]
    public class FacetValue
    {
        public string Label { get; set; }
        public string Value { get; set; }
        public int Count { get; set; }
        public bool Selected { get; set; }
        public string Path { get; set; }
        public int Level { get; set; }
        /// <summary>
        /// Facet values can nest through Children, with Path and Level describing where each value
        /// sits in the tree.
        /// </summary>
        public List<FacetValue> Children { get; set; } = new List<FacetValue>();
    }

    public class Pagination
    {
        public int NofResults { get; set; }
        public int CurrentPage { get; set; }
        public int MaxPerPage { get; set; }
        public int NofPages { get; set; }
        public bool IsShowFirstLink { get; set; }
        public bool IsShowLastLink { get; set; }
        public int NumberOfPageLinks { get; set; }
        public List<PaginationItem> Items { get; set; } = new List<PaginationItem>();
    }

    public class PaginationItem
    {
        public string Label { get; set; }
        public int PageSize { get; set; }
        public bool Selected { get; set; }
        public bool Default { get; set; }
    }

    public class Result
    {
        public string DocId { get; set; }
        public float Score { get; set; }
        public bool IsPin { get; set; }
        public Dictionary<string, List<string>> Document { get; set; } = new Dictionary<string, List<string>>();

        /// <summary>
        /// Returns only the first stored value for the field. It returns null when the field is
        /// absent or its list is empty.
        /// </summary>
        public string GetDocumentValue(string field)
        {
            if (Document.TryGetValue(field, out var values)) return values.FirstOrDefault();
            return null;
        }
    }

    public class SelectionFacetValue
    {
        public string Label { get; set; }
        public string Value { get; set; }
    }

    public class SelectionFacet
    {
        public string Label { get; set; }
        public List<SelectionFacetValue> Items { get; set; } = new List<SelectionFacetValue>();
    }


    public class SelectionItem
    {
        public string Label { get; set; }
        public string Value { get; set; }
    }

    public class SmartBar
    {
        /// <summary>
        /// Each flag is nullable, so it can be left unset and serialized as null, which is distinct
        /// from an explicit false.
        /// </summary>
        public bool? BoostAndBury { get; set; }
        public bool? VisibilityRules { get; set; }
        public bool? PresonalizedBoost { get; set; }
        public bool? PopularityBoost { get; set; }
        public bool? ItemPin { get; set; }

        public DateTime? PreviewDate { get; set; }
    }


    public class Sorting
    {
        public List<SortingItem> Items { get; set; } = new List<SortingItem>();

    }

    public class SortingItem
    {
        public string Label { get; set; }
        public string Value { get; set; }
        public bool IsDefault { get; set; }

        public bool Selected { get; set; }
    }

    public class VisitorTarget
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Wraps the search API's search and autocomplete endpoints. The search method also hands every
    /// search to the tracking service.
    /// </summary>
    public class HawkSearchService : ServiceBase, IHawkSearchService
    {
        private readonly HttpClient _client;
        private readonly HawkSearchTrackingService _hawkSearchTrackingService;
        private readonly ErrorReporter _errorReporter;

        public HawkSearchService(IHttpClientFactory clientFactory, IAppCache cacheService, HawkSearchTrackingService hawkSearchTrackingService, ErrorReporter errorReporter) : base(cacheService)
        {
            // Both methods post to relative paths, so this named client needs a base address
            // configured for it.
            _client = clientFactory.CreateClient(HttpClients.Hawksearch);
            _hawkSearchTrackingService = hawkSearchTrackingService;
            _errorReporter = errorReporter;
        }

        public async Task<SearchResult> GetSearchResultsAsync(SearchRequest request, HawkSearchTrackingTypeId hawkSearchTrackingTypeId = HawkSearchTrackingTypeId.InitialSearch, CancellationToken cancellationToken = default)
        {
            SearchResult ret = null;

            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                var response = await _client.PostAsync("/api/v2/search", content, cancellationToken);

                // A non-success status leaves ret null without reading the body, and the finally
                // block then substitutes an empty result.
                if (response.IsSuccessStatusCode) ret = JsonConvert.DeserializeObject<SearchResult>(await response.Content.ReadAsStringAsync());
            }
            finally
            {
                // The finally block runs on success, on a non-success status and on an exception.
                // On an exception, the fallback is built and tracking is started, but the
                // exception then propagates and the return statement is never reached.
                if (ret == null) ret = new SearchResult();

                // The tracking task is not awaited, so the result comes back without waiting for
                // tracking to finish. The continuation runs only if that task faults, and it
                // passes the task's AggregateException to the error reporter. Without this
                // continuation, a tracking failure would go unobserved.
                _hawkSearchTrackingService.TrackSearchAsync(ret.TrackingId.ToString(), request, hawkSearchTrackingTypeId).ContinueWith(t => _errorReporter.ReportException(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
            }

            return ret;
        }

        /// <summary>
        /// Follows the same pattern as the search method against the autocomplete endpoint, with
        /// the same empty-result fallback, but it starts no tracking.
        /// </summary>
        public async Task<AutocompleteResult> GetData(AutocompleteRequest request, CancellationToken cancellationToken = default)
        {
            AutocompleteResult ret = null;

            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                var response = await _client.PostAsync("/api/autocomplete", content, cancellationToken);

                if (response.IsSuccessStatusCode) ret = JsonConvert.DeserializeObject<AutocompleteResult>(await response.Content.ReadAsStringAsync());
            }
            finally
            {
                if (ret == null) ret = new AutocompleteResult();
            }

            return ret;
        }

    }

    public class AutocompleteProduct
    {
        public string ProductName { get; set; }
        public string Sku { get; set; }
        public string Thumb { get; set; }
    }

    public class AutocompleteRequest
    {
        public string ClientGuid { get; set; }
        public string Keyword { get; set; }
        public bool DisplayFullResponse { get; set; } = false;
    }

    /// <summary>
    /// The lists start empty so that the fallback result from GetData can be enumerated without
    /// null checks.
    /// </summary>
    public class AutocompleteResult
    {
        public int Count { get; set; }
        public int ContentCount { get; set; }
        public int ProductCount { get; set; }
        public List<AutocompleteProduct> Products { get; set; } = new List<AutocompleteProduct>();
        public List<UrlValue> Categories { get; set; } = new List<UrlValue>();
        public List<UrlValue> Popular { get; set; } = new List<UrlValue>();
        public string SearchWebsiteUrl { get; set; }
        public string KeywordField { get; set; }
    }

    public class UrlValue
    {
        public string Value { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// PreviewBuckets has no initializer and stays null unless it is set. Custom starts as an empty
    /// dictionary.
    /// </summary>
    public class ClientData
    {
        public string VisitorId { get; set; }
        public string HttpTrueClientIp { get; set; }
        public string UserAgent { get; set; }
        public int[] PreviewBuckets { get; set; }
        public string Source { get; set; }
        public Dictionary<string, string> Custom { get; set; } = new Dictionary<string, string>();

    }
}
