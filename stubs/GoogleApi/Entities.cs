// Stand-in for the place-lookup client package, which no registry here serves: only the types and
// members that src/ uses, written from those callers. See README.md.
using System.Collections.Generic;
using GoogleApi.Entities.Common;
using GoogleApi.Entities.Common.Enums;
using GoogleApi.Entities.Places.AutoComplete.Request.Enums;
using GoogleApi.Entities.Places.Details.Request.Enums;

namespace GoogleApi.Entities.Common.Enums
{
    public enum Status
    {
        Ok,
        ZeroResults,
        NotFound,
        RequestDenied
    }

    public enum Component
    {
        Country
    }

    public enum AddressComponentType
    {
        StreetNumber,
        Premise,
        Route,
        Locality,
        AdministrativeAreaLevel1,
        PostalCode
    }
}

namespace GoogleApi.Entities.Common
{
    public class AddressComponent
    {
        public string LongName { get; set; }
        public IEnumerable<AddressComponentType> Types { get; set; } = new List<AddressComponentType>();
    }
}

namespace GoogleApi.Entities.Places.AutoComplete.Request.Enums
{
    /// <summary>
    /// Only Regions is defined in this stub, while the library's enum also has Geocode, Address,
    /// Establishment and Cities.
    /// </summary>
    public enum RestrictPlaceType
    {
        /// <summary>Cities, states and ZIP codes.</summary>
        Regions
    }
}

namespace GoogleApi.Entities.Places.AutoComplete.Request
{
    public class PlacesAutoCompleteRequest
    {
        public string Key { get; set; }
        public string Input { get; set; }
        public IEnumerable<RestrictPlaceType> Types { get; set; }
        public IEnumerable<KeyValuePair<Component, string>> Components { get; set; }
    }
}

namespace GoogleApi.Entities.Places.AutoComplete.Response
{
    public class PlacesAutoCompleteResponse
    {
        public Status Status { get; set; }
        public IEnumerable<Prediction> Predictions { get; set; } = new List<Prediction>();
    }

    public class Prediction
    {
        public string Description { get; set; }
        public string PlaceId { get; set; }
    }
}

namespace GoogleApi.Entities.Places.Details.Request.Enums
{
    [System.Flags]
    public enum FieldTypes
    {
        AddressComponent = 1,
        FormattedAddress = 2
    }
}

namespace GoogleApi.Entities.Places.Details.Request
{
    public class PlacesDetailsRequest
    {
        public string Key { get; set; }
        public string PlaceId { get; set; }
        public FieldTypes Fields { get; set; }
    }
}

namespace GoogleApi.Entities.Places.Details.Response
{
    public class PlacesDetailsResponse
    {
        public Status Status { get; set; }
        public DetailsResult Result { get; set; }
    }

    public class DetailsResult
    {
        public string FormattedAddress { get; set; }
        public IEnumerable<AddressComponent> AddressComponents { get; set; }
    }
}
