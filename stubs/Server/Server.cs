// Stand-in for the product middleware (vpa/...) and the hosted search service with its event
// tracking (api/...), which can't be had here. It answers from the data it ships in data.json and
// keeps what it receives in memory. See README.md.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandIn;

public static class Server
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    /// <summary>
    /// Only these four event types are accepted here, and any other gets 400; the hosted tracking
    /// service also takes other kinds, such as sale and add-to-cart events.
    /// </summary>
    private static readonly string[] EventTypes = { "PageLoad", "Search", "Click", "AutoCompleteClick" };

    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls(DefaultUrl);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();

        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")))!.AsObject();
        var products = data["products"]!.AsArray().Select(p => p!.AsObject()).ToList();
        JsonObject Product(string id) => products.FirstOrDefault(p => string.Equals((string)p["id"], id, StringComparison.OrdinalIgnoreCase));
        IResult Found(JsonNode node) => node == null ? Results.NotFound() : Results.Json(node);

        app.MapGet("/vpa/states", () => data["states"]);
        app.MapGet("/vpa/common-issues", () => data["commonIssues"]);
        app.MapGet("/vpa/journeys", () => data["journeys"]);
        app.MapGet("/vpa/contents/{code}", (string code) => Found(data["contents"]![code]));
        app.MapGet("/vpa/attributes/{code}", (string code) => Found(data["attributes"]![code]));
        app.MapGet("/vpa/guided-questions/categories", () => data["guidedQuestionCategories"]);
        app.MapGet("/vpa/guided-questions/{id}", (string id) => Found(data["guidedQuestions"]![id.ToLowerInvariant()]));
        app.MapGet("/vpa/products/{id}", (string id) => Found(Product(id)));
        app.MapGet("/vpa/products/interactive/{id}", (string id) =>
            Found(data["interactive"]![id] is JsonArray ids ? new JsonArray(ids.Select(i => Product((string)i)?.DeepClone()).Where(p => p != null).ToArray()) : null));

        app.MapPost("/vpa/forms/take-the-next-step", (JsonObject form) => CheckForm(form, "firstName", "lastName", "email"));
        app.MapPost("/vpa/forms/samples-request", (JsonObject form) =>
            CheckForm(form, "firstName", "lastName", "email", "address1", "city", "state", "zipCode"));

        var errorLogs = new List<JsonObject>();
        app.MapPost("/vpa/app-errorlogs", (JsonObject report) =>
        {
            lock (errorLogs) errorLogs.Add(report);
            Console.WriteLine("app-errorlog " + report.ToJsonString());
            return Results.Ok();
        });
        app.MapGet("/vpa/app-errorlogs", () => { lock (errorLogs) return errorLogs.ToArray(); });

        var documents = products.Select(p => (Product: p, Document: Document(p))).ToList();
        app.MapPost("/api/v2/search", (SearchBody body) =>
        {
            var selections = (body.FacetSelections ?? new()).ToList();
            if (body.CustomUrl != null && data["landingPages"]![body.CustomUrl] is JsonObject preset)
                selections.AddRange(preset.Select(s => KeyValuePair.Create(s.Key, s.Value!.AsArray().Select(v => (string)v).ToList())));

            // A product matches when the keyword is a case-insensitive substring of its name,
            // product code or description, and an empty keyword matches all. Every hit scores 1
            // and keeps data order, whereas the hosted service scores and orders hits by
            // relevance.
            var matching = documents
                .Where(d => new[] { "name", "productCode", "description" }.Any(f => Holds((string)d.Product[f], body.Keyword)))
                .Where(d => selections.All(s => d.Document.TryGetValue(s.Key, out var values) && values.Intersect(s.Value).Any()))
                .Select(d => d.Document).ToList();

            int page = body.PageNo ?? 1, perPage = body.MaxPerPage ?? 12;
            return Results.Json(new
            {
                Success = true,
                body.Keyword,
                Pagination = new { NofResults = matching.Count, CurrentPage = page, MaxPerPage = perPage, NofPages = (matching.Count + perPage - 1) / perPage },
                Results = matching.Skip((page - 1) * perPage).Take(perPage).Select(d => new { DocId = d["unique_id"][0], Score = 1, Document = d }),
                Facets = data["facets"]!.AsArray().Select((f, i) => new
                {
                    FacetId = i + 1,
                    Name = (string)f!["name"],
                    Field = (string)f["field"],
                    IsVisible = true,
                    Values = matching.SelectMany(d => d.GetValueOrDefault((string)f["field"]) ?? new List<string>())
                        .GroupBy(v => v).Select(g => new
                        {
                            Label = g.Key,
                            Value = g.Key,
                            Count = g.Count(),
                            Selected = selections.Any(s => s.Key == (string)f["field"] && s.Value.Contains(g.Key))
                        })
                }),
                TrackingId = Guid.NewGuid()
            });
        });

        app.MapPost("/api/autocomplete", (AutocompleteBody body) =>
        {
            var found = products.Where(p => Holds((string)p["name"], body.Keyword)).Select(p => new
            {
                ProductName = (string)p["name"],
                Sku = (string)p["productCode"],
                Thumb = (string)p["image"]
            }).ToList();
            var categories = products.SelectMany(p => p["category"]!.AsArray().Select(c => (string)c)).Distinct()
                .Where(c => Holds(c, body.Keyword)).Select(c => new { Value = c, Url = "/search?category=" + Uri.EscapeDataString(c) }).ToList();
            return Results.Json(new { Count = found.Count + categories.Count, ProductCount = found.Count, ContentCount = 0, Products = found, Categories = categories });
        });

        var events = new List<JsonObject>();
        app.MapPost("/api/trackevent", (TrackEventBody body) =>
        {
            if (string.IsNullOrEmpty(body.ClientGuid) || !EventTypes.Contains(body.EventType)) return Results.BadRequest();
            JsonNode eventData;
            try
            {
                eventData = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(body.EventData ?? "")));
            }
            catch (Exception e) when (e is FormatException || e is JsonException)
            {
                return Results.BadRequest();
            }

            var kept = new JsonObject
            {
                ["clientGuid"] = body.ClientGuid, ["eventType"] = body.EventType,
                ["visitId"] = body.VisitId, ["visitorId"] = body.VisitorId, ["eventData"] = eventData
            };
            lock (events) events.Add(kept);
            Console.WriteLine("trackevent " + kept.ToJsonString());
            return Results.Ok();
        });
        app.MapGet("/api/trackevent", () => { lock (events) return events.ToArray(); });

        return app;
    }

    private static bool Holds(string text, string keyword) =>
        string.IsNullOrEmpty(keyword) || (text ?? "").Contains(keyword, StringComparison.OrdinalIgnoreCase);

    private static IResult CheckForm(JsonObject form, params string[] required)
    {
        var errors = new Dictionary<string, List<string>>();
        foreach (var field in required.Where(f => string.IsNullOrWhiteSpace((string)form[f])))
            errors[field] = new List<string> { $"{field} is required." };
        if (!errors.ContainsKey("email") && !Regex.IsMatch((string)form["email"], @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
            errors["email"] = new List<string> { "email is not a valid address." };
        return errors.Count == 0 ? Results.Json(new { }) : Results.BadRequest(errors);
    }

    /// <summary>
    /// A product as a search document: the fields the library reads, and each attribute as
    /// productattr_ and its code in lower case.
    /// </summary>
    private static Dictionary<string, List<string>> Document(JsonObject p)
    {
        var document = new Dictionary<string, List<string>>
        {
            ["unique_id"] = new() { (string)p["id"] },
            ["name"] = new() { (string)p["name"] },
            ["product_code"] = new() { (string)p["productCode"] },
            ["image"] = new() { (string)p["image"] },
            ["category"] = p["category"]!.AsArray().Select(c => (string)c).ToList(),
            ["productattr_productgroup"] = new() { (string)p["productGroup"] }
        };
        foreach (var attribute in p["attributes"]!.AsObject())
            document["productattr_" + attribute.Key.ToLowerInvariant()] = attribute.Value!.AsArray().Select(v => (string)v!["value"]).ToList();
        return document;
    }

    public record SearchBody(string Keyword, string CustomUrl, int? PageNo, int? MaxPerPage, Dictionary<string, List<string>> FacetSelections);

    public record AutocompleteBody(string Keyword);

    public record TrackEventBody(string ClientGuid, string EventType, string EventData, Guid VisitId, Guid VisitorId);
}
