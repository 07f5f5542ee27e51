// A short example of the library, run against the stand-in server (see README.md):
// dotnet run --project example -- <keyword> [<place>]
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Miravia.Application;

// With no keyword the program prints usage and exits with code 1; the optional second argument
// only adds a place lookup at the end.
if (args.Length == 0)
{
    Console.WriteLine("usage: dotnet run --project example -- <keyword> [<place>]");
    return 1;
}

var services = new ServiceCollection().AddApplication().BuildServiceProvider();

// The search uses the configured client guid, and the result's TrackingId is passed on below so
// that the click event refers to this search.
var result = await services.GetRequiredService<IHawkSearchService>().GetSearchResultsAsync(
    new SearchRequest { Keyword = args[0], ClientGuid = HawkConfiguration.HawksearchClientGuid });
// Pagination can be null, and then the hit count prints as 0.
Console.WriteLine($"{result.Pagination?.NofResults ?? 0} hits for \"{args[0]}\":");
foreach (var hit in result.Results)
    Console.WriteLine($"  {hit.GetDocumentValue(HawkDocumentFields.Name)} ({hit.GetDocumentValue(HawkDocumentFields.ProductCode)})");
foreach (var facet in result.Facets)
    Console.WriteLine($"{facet.Name}: {string.Join(", ", facet.Values.Select(v => $"{v.Label} {v.Count}"))}");

var savedItems = services.GetRequiredService<ISavedItemsService>();
// first is null when the search found nothing or the first hit has no product id, and then neither
// the click nor the save happens.
var first = result.Results.FirstOrDefault()?.GetDocumentValue(HawkDocumentFields.ProductId);
if (first != null)
{
    await services.GetRequiredService<HawkSearchTrackingService>().TrackClickAsync(result.TrackingId, first);
    // Guid.Parse throws a FormatException if the product id is not a GUID, which stops the program
    // before the saved items are listed.
    await savedItems.AddSavedItem(Guid.Parse(first));
}
Console.WriteLine("Saved items:");
foreach (var product in await savedItems.GetSavedItemsAsync())
    Console.WriteLine($"  {product.Name} ({product.ProductCode})");

// The place lookup runs only when a second argument is given; its predictions are printed as US
// places.
if (args.Length > 1)
{
    var places = await services.GetRequiredService<IGooglePlacesService>().GetPlacesAutoCompleteAsync(args[1]);
    Console.WriteLine($"US places for \"{args[1]}\":");
    foreach (var place in places.Predictions)
        Console.WriteLine($"  {place.Description}");
}
return 0;
