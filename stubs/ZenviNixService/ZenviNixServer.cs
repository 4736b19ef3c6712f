// Stand-in for the ZenviNix strata-management Web API, which cannot be reached from here. It serves the calls 161's
// connector makes (through 171's ZenviNixApiClient), on 127.0.0.1, over the buildings, divisions and documents it
// holds: GET /api/buildings answers the buildings its owner added (Add) that match the OData $filter (clauses
// "Field eq|ne|contains|startswith 'value'" or "contains(Field,'value')", joined by "and"), ordered by $orderBy and cut
// to $top; GET /api/divisions answers the divisions; POST /api/documents stores the uploaded file with its
// DocumentPropertiesXml and answers the new document's id (201), or 400 with validation problem details when the
// properties name a building it does not hold. A request without the API key as its Bearer token gets 401.
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.ZenviNixService;

public sealed class ZenviNixServer : IAsyncDisposable
{
    public record Building(string Id, string Number, string Name, int DivisionId, bool IsActive = true, string AccountManagerName = "", string ManagementOffice = "");

    public record Division(int Id, string Name);

    public record StoredDocument(long Id, string FileName, byte[] Content, XElement Properties);

    private readonly List<Building> _buildings = new();
    private readonly List<Division> _divisions = new();
    private readonly List<StoredDocument> _documents = new();
    private readonly WebApplication _app;

    public string ApiKey { get; }

    public string BaseUrl { get; private set; } = string.Empty;

    public IReadOnlyList<StoredDocument> Documents => _documents;

    public List<string> Requests { get; } = new();

    private ZenviNixServer(string api_key)
    {
        ApiKey = api_key;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapGet("/api/buildings", (HttpContext c) => Answer(c, () =>
        {
            IEnumerable<Building> found = _buildings.Where(Filter<Building>(c.Request.Query["$filter"]));
            var order = c.Request.Query["$orderBy"].ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (order.Length > 0)
            {
                var property = Property<Building>(order[0]);
                found = order.Length > 1 && order[1] == "desc" ? found.OrderByDescending(b => property.GetValue(b)) : found.OrderBy(b => property.GetValue(b));
            }
            var all = found.ToList();
            var top = int.TryParse(c.Request.Query["$top"], out var t) ? t : all.Count;
            return Results.Json(new
            {
                data = all.Take(top).Select(b => new { id = b.Id, number = b.Number, name = b.Name, divisionId = b.DivisionId, isActive = b.IsActive, accountManagerName = b.AccountManagerName, managementOffice = b.ManagementOffice }),
                count = all.Count
            });
        }));
        _app.MapGet("/api/divisions", (HttpContext c) => Answer(c, () =>
            Results.Json(new { data = _divisions.Select(d => new { id = d.Id, name = d.Name }), count = _divisions.Count })));
        _app.MapPost("/api/documents", async (HttpContext c) =>
        {
            lock (Requests) Requests.Add(c.Request.Path + c.Request.QueryString);
            if (!Authorised(c)) return Unauthorised();
            var form = await c.Request.ReadFormAsync();
            var file = form.Files["DocumentFile"];
            if (file is null || !form.TryGetValue("DocumentPropertiesXml", out var xml))
            {
                return Problem("The document file and its properties are required");
            }
            var properties = XElement.Parse(xml.ToString());
            var building = properties.Elements().FirstOrDefault(e => e.Name.LocalName == "BuildingNumber")?.Value;
            if (!string.IsNullOrEmpty(building) && _buildings.All(b => b.Number != building))
            {
                return Problem($"Building '{building}' does not exist");
            }
            using var content = new MemoryStream();
            await file.CopyToAsync(content);
            var document = new StoredDocument(1000 + _documents.Count, file.FileName, content.ToArray(), properties);
            if (c.Request.Query["validateOnly"] != "true")
            {
                lock (_documents) _documents.Add(document);
            }
            return Results.Text(document.Id.ToString(), "text/plain", statusCode: StatusCodes.Status201Created);
        });
    }

    private static IResult Problem(string detail) =>
        Results.Json(new { type = "validation", title = "One or more validation errors occurred.", status = 400, detail }, statusCode: StatusCodes.Status400BadRequest);

    private bool Authorised(HttpContext context) => context.Request.Headers.Authorization.ToString() == "Bearer " + ApiKey;

    private static IResult Unauthorised() => Results.Text("Invalid API key", statusCode: StatusCodes.Status401Unauthorized);

    private IResult Answer(HttpContext context, Func<IResult> result)
    {
        lock (Requests) Requests.Add(context.Request.Path + context.Request.QueryString);
        return Authorised(context) ? result() : Unauthorised();
    }

    private static PropertyInfo Property<T>(string name) =>
        typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
        ?? throw new BadHttpRequestException($"Unknown property {name}");

    /// <summary>The OData filter as a predicate: every clause must hold.</summary>
    private static Func<T, bool> Filter<T>(string filter)
    {
        if (string.IsNullOrWhiteSpace(filter)) return _ => true;
        var clauses = Regex.Split(filter, @"\s+and\s+", RegexOptions.IgnoreCase).Select(clause =>
        {
            var function = Regex.Match(clause.Trim(), @"^(contains|startswith)\((\w+)\s*,\s*'(.*)'\)$", RegexOptions.IgnoreCase);
            var binary = Regex.Match(clause.Trim(), @"^(\w+)\s+(eq|ne|contains|startswith)\s+'(.*)'$", RegexOptions.IgnoreCase);
            var (op, name, value) = function.Success ? (function.Groups[1].Value, function.Groups[2].Value, function.Groups[3].Value)
                : binary.Success ? (binary.Groups[2].Value, binary.Groups[1].Value, binary.Groups[3].Value)
                : throw new BadHttpRequestException($"Unsupported filter clause {clause}");
            value = value.Replace("''", "'");
            var property = Property<T>(name);
            return (Func<T, bool>)(item =>
            {
                var text = Convert.ToString(property.GetValue(item), System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
                return op.ToLowerInvariant() switch
                {
                    "eq" => string.Equals(text, value, StringComparison.OrdinalIgnoreCase),
                    "ne" => !string.Equals(text, value, StringComparison.OrdinalIgnoreCase),
                    "contains" => text.Contains(value, StringComparison.OrdinalIgnoreCase),
                    _ => text.StartsWith(value, StringComparison.OrdinalIgnoreCase),
                };
            });
        }).ToList();
        return item => clauses.All(clause => clause(item));
    }

    public void Add(Building building) => _buildings.Add(building);

    public void Add(Division division) => _divisions.Add(division);

    public static async Task<ZenviNixServer> StartAsync(string api_key)
    {
        var server = new ZenviNixServer(api_key);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/');
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
