/*
 * Queries Google Places autocomplete and place details with an API key read from appSettings,
 * caching each response through ServiceBase. Autocomplete is limited to the United States and,
 * unless types are given, to regions. Details requests ask only for address components and the
 * formatted address. Both query methods report any exception in the background and return null
 * instead of throwing. TriggerFallBackAsync sends a fixed autocomplete query to detect whether the
 * key is being refused.
 */
using GoogleApi;
using GoogleApi.Entities.Places.AutoComplete.Request;
using GoogleApi.Entities.Places.AutoComplete.Request.Enums;
using GoogleApi.Entities.Places.AutoComplete.Response;
using GoogleApi.Entities.Places.Details.Request;
using GoogleApi.Entities.Places.Details.Request.Enums;
using GoogleApi.Entities.Places.Details.Response;
using LazyCache;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;


namespace Miravia.Application
{
    public class GooglePlacesService : ServiceBase, IGooglePlacesService
    {
        private readonly string _googlePlacesApiKey;
        private readonly string _googlePlacesTestSearchQuery;
        private readonly ErrorReporter _errorReporter;

        public GooglePlacesService(IAppCache appCache, ErrorReporter errorReporter) : base(appCache)
        {
            _googlePlacesApiKey = ConfigurationManager.AppSettings["GooglePlacesApiKey"];
            _googlePlacesTestSearchQuery = "illinois";
            _errorReporter = errorReporter;
        }

        public async Task<PlacesAutoCompleteResponse> GetPlacesAutoCompleteAsync(string searchInput, IEnumerable<RestrictPlaceType> locationTypes = null)
        {
            if (locationTypes == null)
            {
                locationTypes = new List<RestrictPlaceType>
                {
                    RestrictPlaceType.Regions
                };
            }
            try
            {
                var request = new PlacesAutoCompleteRequest
                {
                    Key = _googlePlacesApiKey,
                    Types = locationTypes,
                    Input = searchInput,
                    Components = new List<KeyValuePair<GoogleApi.Entities.Common.Enums.Component, string>>
                    {
                        new KeyValuePair<GoogleApi.Entities.Common.Enums.Component, string>(GoogleApi.Entities.Common.Enums.Component.Country, "us")
                    }
                };
                // The request is sent only on a cache miss. Example: the default types with the
                // input "chi" give the suffix "Regions__chi"; types are sorted first, so the same
                // set given in any order shares one entry.
                return await GetOrAddAsync(
                    () => GooglePlaces.AutoComplete.QueryAsync(request),
                    string.Join("_", locationTypes.OrderBy(t => t)) + "__" + searchInput);
            }
            catch (Exception e)
            {
                _errorReporter.ReportException(e).ContinueWith(task => {
                    Console.WriteLine($"Error reporting error: {task.Exception}");
                }, TaskContinuationOptions.OnlyOnFaulted);
                return null;
            }
        }

        public async Task<PlacesDetailsResponse> GetPlaceDetailsAsync(string placeId)
        {
            try
            {
                var request = new PlacesDetailsRequest
                {
                    Key = _googlePlacesApiKey,
                    PlaceId = placeId,
                    Fields = FieldTypes.AddressComponent | FieldTypes.FormattedAddress
                };
                // Keyed by the place id alone; the caller name in the ServiceBase key keeps these
                // entries apart from autocomplete entries.
                return await GetOrAddAsync(
                    () => GooglePlaces.Details.QueryAsync(request),
                    placeId);
            }
            catch (Exception e)
            {
                _errorReporter.ReportException(e).ContinueWith(task => {
                    Console.WriteLine($"Error reporting error: {task.Exception}");
                }, TaskContinuationOptions.OnlyOnFaulted);
                return null;
            }
        }

        public async Task<bool> TriggerFallBackAsync()
        {
            // Because autocomplete responses are cached, repeated checks within the cache duration
            // reuse the first status without a new request.
            var response = await GetPlacesAutoCompleteAsync(_googlePlacesTestSearchQuery);
            // Returns false only for an explicit RequestDenied status; a null response from a
            // caught exception, or any other status, counts as true.
            if(response != null && response.Status == GoogleApi.Entities.Common.Enums.Status.RequestDenied)
            {
                return false;
            }
            return true;

        }
    }
}
