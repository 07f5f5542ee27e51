/*
 * Runs IGooglePlacesService from Services.Create by chaining an autocomplete query into a details
 * lookup and reading address parts from the details. LookUpAsync requires an Ok status with
 * exactly one prediction before it fetches that place's details.
 */
using System.Linq;
using System.Threading.Tasks;
using GoogleApi.Entities.Common.Enums;
using GoogleApi.Entities.Places.AutoComplete.Request.Enums;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Miravia.Application.Tests
{
    public class GooglePlacesTests
    {
        private readonly IGooglePlacesService _places = Services.Create().GetRequiredService<IGooglePlacesService>();

        private async Task<GoogleApi.Entities.Places.Details.Response.PlacesDetailsResponse> LookUpAsync(string input, RestrictPlaceType[] types = null)
        {
            var found = await _places.GetPlacesAutoCompleteAsync(input, types);
            Assert.Equal(Status.Ok, found.Status);
            // Assert.Single fails the test when the query matches more than one place.
            return await _places.GetPlaceDetailsAsync(Assert.Single(found.Predictions).PlaceId);
        }

        [Fact]
        public async Task AutocompleteThenDetailsGivesAddressParts()
        {
            // Two places contain 62701, but only the ZIP entry is a region, so the default
            // restriction leaves exactly one prediction.
            var zip = await LookUpAsync("62701");
            Assert.Equal("Springfield", zip.City());
            Assert.Equal("Illinois", zip.State());
            Assert.Equal("62701", zip.Zipcode());

            Assert.True(await _places.TriggerFallBackAsync());
        }

        [Fact]
        public async Task StreetAddressesNeedTheRegionRestrictionLifted()
        {
            // Without location types the lookup is restricted to regions.
            Assert.Equal(Status.ZeroResults, (await _places.GetPlacesAutoCompleteAsync("Maple Avenue")).Status);

            // An empty types array lifts the region restriction, while leaving types null, as
            // above, keeps it.
            var numbered = await LookUpAsync("Maple Avenue", new RestrictPlaceType[0]);
            Assert.Equal("120 Maple Avenue", numbered.Address1());

            var premise = await LookUpAsync("Harbor Building", new RestrictPlaceType[0]);
            Assert.Equal("Harbor Building Lake Street", premise.Address1());
            Assert.Equal("43215", premise.Zipcode());
        }
    }
}
