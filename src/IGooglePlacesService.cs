/*
 * Contract for Google Places lookups: autocomplete on typed input, details for a place id, and
 * TriggerFallBackAsync, which returns a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GoogleApi.Entities.Places.AutoComplete.Request.Enums;
using GoogleApi.Entities.Places.AutoComplete.Response;
using GoogleApi.Entities.Places.Details.Response;

namespace Miravia.Application
{
    public interface IGooglePlacesService
    {
        /// <summary>
        /// Without location types the autocomplete request is restricted to regions.
        /// </summary>
        Task<PlacesAutoCompleteResponse> GetPlacesAutoCompleteAsync(string searchInput, IEnumerable<RestrictPlaceType> locationTypes = null);
        /// <summary>
        /// Takes a place id, such as one carried by an autocomplete prediction.
        /// </summary>
        Task<PlacesDetailsResponse> GetPlaceDetailsAsync(string placeId);
        Task<bool> TriggerFallBackAsync();
    }
}
