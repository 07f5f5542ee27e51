/*
 * Exercises the application's lookup, saved-item, form and error-report services against the
 * server that Services.WithServer starts once per test run, and checks the data they parse from
 * its responses. Each test instance builds its own service provider. The server and the isolated
 * storage file live on across tests, so the saved-items test clears the file before it starts. The
 * fixed GUIDs are ids that the server's data is expected to contain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Xunit;

namespace Miravia.Application.Tests
{
    public class MiddlewareTests
    {
        private static readonly Guid ColdCup16 = Guid.Parse("8ad5f538-74ef-4837-9d65-9437ae3bbf98");
        private static readonly Guid ColdCup24 = Guid.Parse("43de84ae-b83b-46f4-91de-34dcfb8bfb70");
        private static readonly Guid ColdDrinks = Guid.Parse("fab9df57-9c63-4447-bdea-cbef859b12d4");

        private readonly IServiceProvider _services = Services.WithServer();

        private T Get<T>() => _services.GetRequiredService<T>();

        [Fact]
        public async Task CachedLookupsLoadStatesIssuesAndJourneys()
        {
            // Each GetAllAsync result is checked on parsed fields, not only on its count.
            Assert.Contains((await Get<IStateLookupService>().GetAllAsync()), s => s.StateCode == "IL" && s.StateName == "Illinois");

            var issue = (await Get<IIssueService>().GetAllAsync()).First();
            Assert.Equal("Lids pop off", issue.IssueName);
            Assert.Equal(2, issue.Details.Count);

            var journeys = await Get<IJourneyService>().GetAllAsync();
            // Journeys are expected in the order Journey1 to Journey3. The first journey must
            // carry a non-empty fact in its first insight.
            Assert.Equal(new[] { Journeys.Journey1, Journeys.Journey2, Journeys.Journey3 }, journeys.Select(j => j.JourneyCode));
            Assert.NotEmpty(journeys[0].Insights[0].InsightFact);
        }

        [Fact]
        public async Task ContentByCodeGivesAnEmptyItemForAnEmptyOrUnknownCode()
        {
            var content = Get<IContentLookupService>();
            Assert.Equal("Resources", (await content.GetByCodeAsync(ContentCodes.Resources)).Name);
            // An empty code and an unknown code both give an object whose Code is null, instead of
            // null or an exception, so callers can read properties without a check.
            Assert.Null((await content.GetByCodeAsync("")).Code);
            Assert.Null((await content.GetByCodeAsync("no-such-content")).Code);
        }

        [Fact]
        public async Task AttributeValuesByCode()
        {
            var values = await Get<IAttributeService>().GetAttributeValuesByCode(ProductAttributes.ProductType);
            // Values keep the server's order. An unknown attribute code gives an empty Values
            // collection rather than null.
            Assert.Equal(new[] { "Cup", "Lid", "Container" }, values.Values.Select(v => v.Value));
            Assert.Empty((await Get<IAttributeService>().GetAttributeValuesByCode("noSuchAttribute")).Values);
        }

        [Fact]
        public async Task GuidedQuestionsOfACategory()
        {
            var guided = Get<IGuidedQuestionService>();
            // Single with a predicate fails if no category, or more than one, has this code.
            var category = Assert.Single(await guided.GetCategoriesAsync(), c => c.Code == "cold-drinks");
            Assert.Equal(ColdDrinks, category.CategoryID);

            var questions = await guided.GetQuestionsAsync(category.CategoryID);
            // Questions come back sorted by SortOrder. The first question's options run Yes, No,
            // NotSure, and only the third is expected to be flagged IncludeAllOptions.
            Assert.Equal(new[] { 1, 2 }, questions.Select(q => q.SortOrder));
            Assert.Equal(new[] { GuidedQuestionDefaultOptions.Yes, GuidedQuestionDefaultOptions.No, GuidedQuestionDefaultOptions.NotSure },
                questions[0].Options.Select(o => o.Option));
            Assert.True(questions[0].Options[2].IncludeAllOptions);
        }

        [Fact]
        public async Task ProductByIdAndInteractiveData()
        {
            var lookup = Get<IProductLookupService>();
            var product = await lookup.GetByIdAsync(ColdCup16);
            Assert.Equal((ColdCup16, "CC16"), (product.Id, product.ProductCode));
            // RelatedProducts is keyed by relationship type, and the first entry of the LidMatch
            // list is the lid that fits this cup.
            Assert.Equal("Flat Lid for Cold Cups", product.RelatedProducts[RelatedProductRelationshipType.LidMatch][0].Name);

            var unknown = Guid.NewGuid();
            var empty = await lookup.GetByIdAsync(unknown);
            // An unknown id gives an empty product, with Guid.Empty and a null code, rather than
            // null.
            Assert.Equal(Guid.Empty, empty.Id);
            Assert.Null(empty.ProductCode);

            var interactive = await lookup.GetInteractiveDataById("cafe-counter");
            // The products of an interactive set come back in the listed order. An unknown set
            // name gives an empty list.
            Assert.Equal(new[] { "CC16", "FL98", "HC12" }, interactive.Select(p => p.ProductCode));
            Assert.Empty(await lookup.GetInteractiveDataById("no-such-set"));
        }

        [Fact]
        public async Task ProductAttributeReaders()
        {
            var product = await Get<IProductLookupService>().GetByIdAsync(ColdCup16);
            Assert.Equal("Cup", product.GetAttribute(ProductAttributes.ProductType).Value);
            // Gtin has no value for this product. GetAttributeValue turns that into an empty
            // string, GetAttribute leaves Value null, and GetAttributeValues gives an empty
            // collection.
            Assert.Equal("", product.GetAttributeValue(ProductAttributes.Gtin));
            Assert.Null(product.GetAttribute(ProductAttributes.Gtin).Value);
            // SampleItem reads as true and CaseWeightGrossLBS as 12.5. CountryOfOrigin read as a
            // boolean and BrandName read as a decimal give the defaults false and 0.
            Assert.True(product.GetBooleanAttributeValue(ProductAttributes.SampleItem));
            Assert.False(product.GetBooleanAttributeValue(ProductAttributes.CountryOfOrigin));
            Assert.Equal(12.5m, product.GetDecimalAttributeValue(ProductAttributes.CaseWeightGrossLBS));
            Assert.Equal(0m, product.GetDecimalAttributeValue(ProductAttributes.BrandName));
            Assert.Empty(product.GetAttributeValues(ProductAttributes.Gtin));
        }

        [Fact]
        public async Task SavedItemsAddDeleteAndList()
        {
            // Opens the user and assembly scope that the saved-items file is expected to live in.
            // Deleting the file first makes the list start empty whatever earlier runs left
            // behind.
            var store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
            if (store.FileExists("SavedItems.json")) store.DeleteFile("SavedItems.json");

            var saved = Get<ISavedItemsService>();
            Assert.Empty(await saved.GetSavedItemsAsync());
            await saved.AddSavedItem(ColdCup16);
            await saved.AddSavedItem(ColdCup24);
            // Adding an id that is already saved doesn't duplicate it, and an id with no matching
            // product doesn't show in the list. Only the two cups remain, in the order they were
            // added.
            await saved.AddSavedItem(ColdCup16);
            await saved.AddSavedItem(Guid.NewGuid());
            Assert.Equal(new[] { ColdCup16, ColdCup24 }, (await saved.GetSavedItemsAsync()).Select(p => p.Id));

            await saved.DeleteSavedItem(ColdCup16);
            // A newly resolved service still sees the deletion.
            Assert.Equal(new[] { ColdCup24 }, (await Get<ISavedItemsService>().GetSavedItemsAsync()).Select(p => p.Id));

            // While the file can't be read, listing and adding fail rather than start from an empty list.
            using (store.OpenFile("SavedItems.json", FileMode.Open, FileAccess.Read, FileShare.None))
            {
                // The handle is opened with FileShare.None, so the service's own read is refused.
                // Once the handle is disposed, listing works again and shows the one item left.
                await Assert.ThrowsAsync<IsolatedStorageException>(() => saved.GetSavedItemsAsync());
                await Assert.ThrowsAsync<IsolatedStorageException>(() => saved.AddSavedItem(ColdCup16));
            }
            Assert.Equal(new[] { ColdCup24 }, (await saved.GetSavedItemsAsync()).Select(p => p.Id));
        }

        [Fact]
        public async Task FormsAreAcceptedOrGiveFieldErrors()
        {
            var forms = Get<IFormSubmissionService>();
            var nextStep = new TakeNextStepRequest { FirstName = "Ada", LastName = "Quill", Email = "ada@example.com", Products = { ColdCup16 } };
            // An empty result means the submission was accepted. Errors come back keyed by field
            // name.
            Assert.Empty(await forms.SubmitTakeNextStep(nextStep));

            var samples = new GetSamplesRequest
            {
                FirstName = "Ada", LastName = "Quill", Email = "ada@example.com",
                Address1 = "120 Maple Avenue", City = "Springfield", State = "IL", ZipCode = "62701"
            };
            Assert.Empty(await forms.SubmitSamples(samples));

            samples.Email = null;
            samples.City = "";
            var errors = await forms.SubmitSamples(samples);
            // Null and empty values are both rejected, and the keys are lower-case field names.
            // Sorting keeps the assert independent of the order the service reports them in.
            Assert.Equal(new[] { "city", "email" }, errors.Keys.OrderBy(k => k));
        }

        [Fact]
        public async Task ErrorReportArrivesWithTheExceptionsDetails()
        {
            Exception thrown;
            try
            {
                // Throwing and catching gives the exception a real stack trace for the report to
                // carry. The GUID makes the message unique, so reports already on the server don't
                // match.
                throw new InvalidOperationException("Report me " + Guid.NewGuid());
            }
            catch (Exception e)
            {
                thrown = e;
            }

            await Get<ErrorReporter>().ReportException(thrown);

            var client = Get<IHttpClientFactory>().CreateClient(HttpClients.Middleware);
            // Reads back every report the server has received. The relative path relies on the
            // Middleware client's base address.
            var reports = JsonConvert.DeserializeObject<List<AppErrorLogRequest>>(await client.GetStringAsync("vpa/app-errorlogs"));
            var report = Assert.Single(reports, r => r.Message == thrown.Message);
            Assert.Equal("InvalidOperationException", report.Exception);
            Assert.Equal(thrown.StackTrace, report.StackTrace);
            Assert.Equal(thrown.ToString(), report.RawException);
            // The reported version is expected to be the entry assembly's version.
            Assert.Equal(Assembly.GetEntryAssembly().GetName().Version.ToString(), report.AppVersion);
        }
    }
}
