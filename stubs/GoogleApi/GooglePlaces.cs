// Stand-in for the place-lookup client package: the real service can't be reached here, so queries
// are answered in-process from the short list of US places below. See README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GoogleApi.Entities.Common;
using GoogleApi.Entities.Common.Enums;
using GoogleApi.Entities.Places.AutoComplete.Request;
using GoogleApi.Entities.Places.AutoComplete.Request.Enums;
using GoogleApi.Entities.Places.AutoComplete.Response;
using GoogleApi.Entities.Places.Details.Request;
using GoogleApi.Entities.Places.Details.Request.Enums;
using GoogleApi.Entities.Places.Details.Response;

namespace GoogleApi
{
    public static class GooglePlaces
    {
        public static AutoCompleteApi AutoComplete { get; } = new AutoCompleteApi();
        public static DetailsApi Details { get; } = new DetailsApi();

        public class AutoCompleteApi
        {
            public Task<PlacesAutoCompleteResponse> QueryAsync(PlacesAutoCompleteRequest request)
            {
                if (string.IsNullOrEmpty(request.Key))
                    return Task.FromResult(new PlacesAutoCompleteResponse { Status = Status.RequestDenied });

                var types = request.Types?.ToList() ?? new List<RestrictPlaceType>();
                var countries = (request.Components ?? Enumerable.Empty<KeyValuePair<Component, string>>())
                    .Where(c => c.Key == Component.Country).Select(c => c.Value).ToList();
                // In this stub, predictions come only from the short fixed list below, matched by
                // case-insensitive substring of the description and filtered by type and country,
                // and each carries just a description and place id; the live service answers from
                // its own worldwide data and fills more fields per prediction.
                var predictions = Place.All
                    .Where(p => p.Description.Contains(request.Input ?? "", StringComparison.OrdinalIgnoreCase))
                    .Where(p => types.Count == 0 || p.Types.Intersect(types).Any())
                    .Where(p => countries.Count == 0 || countries.Contains(p.Country, StringComparer.OrdinalIgnoreCase))
                    .Select(p => new Prediction { Description = p.Description, PlaceId = p.Id })
                    .ToList();
                return Task.FromResult(new PlacesAutoCompleteResponse
                {
                    Status = predictions.Count > 0 ? Status.Ok : Status.ZeroResults,
                    Predictions = predictions
                });
            }
        }

        public class DetailsApi
        {
            public Task<PlacesDetailsResponse> QueryAsync(PlacesDetailsRequest request)
            {
                if (string.IsNullOrEmpty(request.Key))
                    return Task.FromResult(new PlacesDetailsResponse { Status = Status.RequestDenied });

                var place = Place.All.FirstOrDefault(p => p.Id == request.PlaceId);
                if (place == null)
                    return Task.FromResult(new PlacesDetailsResponse { Status = Status.NotFound });

                // This stub fills only the formatted address and the address components, each only
                // when its field flag is set, and leaves every other result field null, whereas
                // the live service returns any field the request asks for.
                return Task.FromResult(new PlacesDetailsResponse
                {
                    Status = Status.Ok,
                    Result = new DetailsResult
                    {
                        FormattedAddress = request.Fields.HasFlag(FieldTypes.FormattedAddress) ? place.Description : null,
                        AddressComponents = request.Fields.HasFlag(FieldTypes.AddressComponent) ? place.Components : null
                    }
                });
            }
        }

        private class Place
        {
            public string Id { get; set; }
            public string Description { get; set; }
            public string Country { get; set; } = "us";
            public RestrictPlaceType[] Types { get; set; } = new RestrictPlaceType[0];
            public List<AddressComponent> Components { get; set; } = new List<AddressComponent>();

            private Place With(AddressComponentType type, string longName)
            {
                Components.Add(new AddressComponent { LongName = longName, Types = new[] { type } });
                return this;
            }

            private static readonly RestrictPlaceType[] Region = { RestrictPlaceType.Regions };

            public static readonly List<Place> All = new List<Place>
            {
                new Place { Id = "place-illinois", Description = "Illinois, USA", Types = Region }
                    .With(AddressComponentType.AdministrativeAreaLevel1, "Illinois"),
                new Place { Id = "place-ohio", Description = "Ohio, USA", Types = Region }
                    .With(AddressComponentType.AdministrativeAreaLevel1, "Ohio"),
                new Place { Id = "place-springfield-il", Description = "Springfield, IL, USA", Types = Region }
                    .With(AddressComponentType.Locality, "Springfield")
                    .With(AddressComponentType.AdministrativeAreaLevel1, "Illinois"),
                new Place { Id = "place-columbus-oh", Description = "Columbus, OH, USA", Types = Region }
                    .With(AddressComponentType.Locality, "Columbus")
                    .With(AddressComponentType.AdministrativeAreaLevel1, "Ohio"),
                new Place { Id = "place-62701", Description = "Springfield, IL 62701, USA", Types = Region }
                    .With(AddressComponentType.PostalCode, "62701")
                    .With(AddressComponentType.Locality, "Springfield")
                    .With(AddressComponentType.AdministrativeAreaLevel1, "Illinois"),
                new Place { Id = "place-120-maple-ave", Description = "120 Maple Avenue, Springfield, IL 62701, USA" }
                    .With(AddressComponentType.StreetNumber, "120")
                    .With(AddressComponentType.Route, "Maple Avenue")
                    .With(AddressComponentType.Locality, "Springfield")
                    .With(AddressComponentType.AdministrativeAreaLevel1, "Illinois")
                    .With(AddressComponentType.PostalCode, "62701"),
                new Place { Id = "place-harbor-building", Description = "Harbor Building, Lake Street, Columbus, OH 43215, USA" }
                    .With(AddressComponentType.Premise, "Harbor Building")
                    .With(AddressComponentType.Route, "Lake Street")
                    .With(AddressComponentType.Locality, "Columbus")
                    .With(AddressComponentType.AdministrativeAreaLevel1, "Ohio")
                    .With(AddressComponentType.PostalCode, "43215")
            };
        }
    }
}
