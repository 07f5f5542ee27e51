/*
 * Contract for Hawk autocomplete and search calls; both take an optional cancellation token, and
 * search defaults to the InitialSearch tracking type.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public interface IHawkSearchService
    {
        Task<AutocompleteResult> GetData(AutocompleteRequest request, CancellationToken cancellationToken = default);
        Task<SearchResult> GetSearchResultsAsync(SearchRequest request, HawkSearchTrackingTypeId hawkSearchTrackingTypeId = HawkSearchTrackingTypeId.InitialSearch, CancellationToken cancellationToken = default);
    }
}
