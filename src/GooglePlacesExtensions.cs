/*
 * Pulls street, state, city and postal code strings out of a Google Places details response. Every
 * accessor goes through Component, which picks the first address component whose types include the
 * one requested, so a missing part yields null.
 */
using System.Linq;
using GoogleApi.Entities.Common;
using GoogleApi.Entities.Common.Enums;
using GoogleApi.Entities.Places.Details.Response;

namespace Miravia.Application {
    public static class GooglePlacesExtensions {
        public static string Address1(this PlacesDetailsResponse @this) {
            //Return the Street Number and Street Name
            var number = @this.Component(AddressComponentType.StreetNumber)?.LongName;
            // A street number of 12 with a route of Main St gives "12 Main St"; if the route is
            // missing, a trailing space is left.
            if (!string.IsNullOrEmpty(number))
                return number + " " + @this.Component(AddressComponentType.Route)?.LongName;

            // Otherwise premise plus route is used; if both are missing, the result is a single
            // space rather than null.
            var premise = @this.Component(AddressComponentType.Premise)?.LongName;
            var name = @this.Component(AddressComponentType.Route)?.LongName;
            return premise + " " + name;

        }

        public static string State(this PlacesDetailsResponse @this) {
            return @this.Component(AddressComponentType.AdministrativeAreaLevel1)?.LongName;
        }

        public static string City(this PlacesDetailsResponse @this) {
            return @this.Component(AddressComponentType.Locality)?.LongName;
        }

        public static string Zipcode(this PlacesDetailsResponse @this) {
            return @this.Component(AddressComponentType.PostalCode)?.LongName;
        }

        /*
         * In order to get some of the individual components of the Google Places response, we have to loop through each field
         */
        public static AddressComponent Component(this PlacesDetailsResponse @this, AddressComponentType type) {
            // Result and its AddressComponents must be non-null; the first component in response
            // order that lists the type wins.
            return @this.Result.AddressComponents.FirstOrDefault(c => c.Types.Contains(type));
        }

    }
}
