// Stand-in for the TalnoRel (Prime) job-management web API (v2, JSON:API style), which cannot be reached from here.
// It serves, on 127.0.0.1 under /v2/, the calls the TalnoRel connector (142) makes through its client (154):
// POST oauth/token (resource owner password grant, client id and secret in the form) answers a bearer token;
// GET attachment-types lists the attachment types it holds; POST attachments stores a file (base64) against a job and
// answers its id and size; POST accounts-payable-invoices and job-expense-invoices record an invoice with its
// attributes; GET/PUT work-orders/{id} read and update a work order it holds; GET contacts/{id} reads a contact
// (404 when unknown) and GET contacts?q= searches the contacts it holds with the service's query text:
// field.op("value") conditions (eq, neq, like with % wildcards, gt/gte/lt/lte), joined with "," (and) or "|" (or).
// Lists are paged (50 a page) with meta.pagination. Without a valid bearer token a call gets 401.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.TalnoRelService;

public sealed partial class TalnoRelServer : IAsyncDisposable
{
    private const int PAGE_SIZE = 50;

    /// <summary>A record the service holds: its id and its attributes as the API names them (camel case).</summary>
    public record Record(string Id, JsonObject Attributes);

    private readonly WebApplication _app;
    private readonly HashSet<string> _tokens = new();
    private readonly (string ClientId, string ClientSecret, string Username, string Password) _credentials;

    public string BaseUrl { get; private set; } = string.Empty;

    public List<string> Requests { get; } = new();

    public List<Record> AttachmentTypes { get; } = new();

    public List<Record> Contacts { get; } = new();

    public List<Record> WorkOrders { get; } = new();

    /// <summary>Stored attachments: their attributes (the file decoded into Content) by id.</summary>
    public List<(Record Attachment, byte[] Content)> Attachments { get; } = new();

    public List<JsonObject> AccountsPayableInvoices { get; } = new();

    public List<JsonObject> JobExpenseInvoices { get; } = new();

    private TalnoRelServer(string client_id, string client_secret, string username, string password)
    {
        _credentials = (client_id, client_secret, username, password);
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapPost("/v2/oauth/token", async (HttpContext c) =>
        {
            var form = await c.Request.ReadFormAsync();
            if (form["grant_type"] != "password" || form["client_id"] != _credentials.ClientId || form["client_secret"] != _credentials.ClientSecret
                || form["username"] != _credentials.Username || form["password"] != _credentials.Password)
            {
                // Every failed check, including a wrong grant_type or a wrong client id or secret,
                // gets invalid_grant with status 400 here. OAuth 2.0 answers
                // unsupported_grant_type for an unknown grant type and invalid_client for a failed
                // client check.
                return Results.Json(new { error = "invalid_grant", error_description = "The user credentials were incorrect." }, statusCode: 400);
            }
            var token = Guid.NewGuid().ToString("N");
            lock (_tokens) _tokens.Add(token);
            // The token stays valid for as long as the server runs: expires_in is reported but
            // never checked. OAuth 2.0 gives it as the token's lifetime in seconds.
            return Results.Json(new { access_token = token, token_type = "Bearer", expires_in = 3600 });
        });
        _app.MapGet("/v2/attachment-types", (HttpContext c) => Authorised(c, () => Page(c, "attachment-types", AttachmentTypes)));
        _app.MapPost("/v2/attachments", (Func<HttpContext, Task<IResult>>)(c => AuthorisedBody(c, attributes =>
        {
            byte[] content = Convert.FromBase64String((string?)attributes["file"] ?? "");
            attributes.Remove("file");
            var attachment = new Record(NewId(), attributes);
            lock (Attachments) Attachments.Add((attachment, content));
            return Results.Json(new { data = new { id = attachment.Id, type = "attachments", attributes = new { size = content.Length } } }, statusCode: 201);
        })));
        _app.MapPost("/v2/accounts-payable-invoices", (Func<HttpContext, Task<IResult>>)(c => AuthorisedBody(c, attributes => Created(c, "accounts-payable-invoices", attributes, AccountsPayableInvoices))));
        _app.MapPost("/v2/job-expense-invoices", (Func<HttpContext, Task<IResult>>)(c => AuthorisedBody(c, attributes => Created(c, "job-expense-invoices", attributes, JobExpenseInvoices))));
        _app.MapGet("/v2/work-orders/{id}", (HttpContext c, string id) => Authorised(c, () => One("work-orders", WorkOrders, id)));
        _app.MapPut("/v2/work-orders/{id}", (Func<HttpContext, string, Task<IResult>>)((c, id) => AuthorisedBody(c, attributes =>
        {
            var work_order = Find(WorkOrders, id);
            if (work_order is null)
            {
                return NotFound();
            }
            foreach (var (name, value) in attributes.ToArray())
            {
                work_order.Attributes[name] = value?.DeepClone();
            }
            return One("work-orders", WorkOrders, id);
        })));
        _app.MapGet("/v2/contacts/{id}", (HttpContext c, string id) => Authorised(c, () => One("contacts", Contacts, id)));
        _app.MapGet("/v2/contacts", (HttpContext c) => Authorised(c, () => Page(c, "contacts", Matching(Contacts, c.Request.Query["q"].ToString()))));
    }

    public static async Task<TalnoRelServer> StartAsync(string client_id, string client_secret, string username, string password)
    {
        var server = new TalnoRelServer(client_id, client_secret, username, password);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First() + "/v2";
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    private static string NewId() => Guid.NewGuid().ToString("N")[..12];

    private static Record? Find(List<Record> records, string id)
    {
        lock (records) return records.FirstOrDefault(record => record.Id == id);
    }

    private static IResult NotFound() => Results.Json(new { errors = new[] { new { status = "404", title = "Not Found", detail = "The record was not found." } } }, statusCode: 404);

    private static JsonObject Document(string type, Record record) =>
        new() { ["id"] = record.Id, ["type"] = type, ["attributes"] = record.Attributes.DeepClone() };

    private static IResult One(string type, List<Record> records, string id)
    {
        var record = Find(records, id);
        return record is null ? NotFound() : Results.Json(new JsonObject { ["data"] = Document(type, record) });
    }

    private static IResult Page(HttpContext context, string type, IReadOnlyList<Record> records)
    {
        int page = int.TryParse(context.Request.Query["page"], out var number) && number > 0 ? number : 1;
        Record[] all;
        lock (records) all = records.ToArray();
        var items = all.Skip((page - 1) * PAGE_SIZE).Take(PAGE_SIZE).Select(record => (JsonNode)Document(type, record)).ToArray();
        return Results.Json(new JsonObject
        {
            ["data"] = new JsonArray(items),
            ["meta"] = new JsonObject { ["pagination"] = new JsonObject { ["total"] = all.Length, ["count"] = items.Length, ["currentPage"] = page } }
        });
    }

    private static IResult Created(HttpContext context, string type, JsonObject attributes, List<JsonObject> store)
    {
        string id = NewId();
        lock (store) store.Add(attributes);
        context.Response.Headers.Location = $"{context.Request.PathBase}/v2/{type}/{id}";
        return Results.Json(new JsonObject { ["data"] = Document(type, new Record(id, attributes)) }, statusCode: 201);
    }

    [GeneratedRegex("""(?<sep>^|,|\|)\s*(?<q>['"]?)(?<field>[A-Za-z0-9_.]+)\k<q>\.(?<op>[a-z]+)\((?<vq>['"])(?<value>.*?)\k<vq>\)""")]
    private static partial Regex Condition();

    /// <summary>The records that the query text selects; an empty query selects all, a condition it cannot read selects none.</summary>
    private static IReadOnlyList<Record> Matching(List<Record> records, string query)
    {
        Record[] all;
        lock (records) all = records.ToArray();
        if (string.IsNullOrWhiteSpace(query))
        {
            return all;
        }
        var conditions = Condition().Matches(query).ToArray();
        if (conditions.Length == 0 || conditions.Sum(condition => condition.Length) != query.Length)
        {
            return [];
        }
        return all.Where(record =>
        {
            bool result = Holds(record, conditions[0]);
            foreach (var condition in conditions.Skip(1))
            {
                result = condition.Groups["sep"].Value == "|" ? result || Holds(record, condition) : result && Holds(record, condition);
            }
            return result;
        }).ToArray();
    }

    private static bool Holds(Record record, Match condition)
    {
        string field = condition.Groups["field"].Value;
        string? actual = field.Equals("id", StringComparison.OrdinalIgnoreCase) ? record.Id : Read(record.Attributes, field);
        string expected = condition.Groups["value"].Value;
        int compared = decimal.TryParse(actual, out var a) && decimal.TryParse(expected, out var e)
            ? a.CompareTo(e)
            : string.Compare(actual, expected, StringComparison.OrdinalIgnoreCase);
        return condition.Groups["op"].Value switch
        {
            "eq" => actual is not null && compared == 0,
            "neq" => actual is null || compared != 0,
            "like" => actual is not null && Regex.IsMatch(actual, "^" + Regex.Escape(expected).Replace("%", ".*") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline),
            "gt" => actual is not null && compared > 0,
            "gte" => actual is not null && compared >= 0,
            "lt" => actual is not null && compared < 0,
            "lte" => actual is not null && compared <= 0,
            _ => false
        };
    }

    /// <summary>A dotted attribute path (address.suburb), names compared without case.</summary>
    private static string? Read(JsonObject attributes, string path)
    {
        JsonNode? node = attributes;
        foreach (var part in path.Split('.'))
        {
            node = (node as JsonObject)?.FirstOrDefault(pair => pair.Key.Equals(part, StringComparison.OrdinalIgnoreCase)).Value;
        }
        return node is JsonValue value ? value.ToString() : null;
    }

    private IResult Authorised(HttpContext context, Func<IResult> result)
    {
        lock (Requests) Requests.Add(context.Request.Method + " " + context.Request.Path + context.Request.QueryString);
        var header = context.Request.Headers.Authorization.ToString();
        bool known;
        // The scheme must be written exactly "Bearer " with that case, so "bearer abc" gets 401
        // here. HTTP treats an authentication scheme name without regard to case.
        lock (_tokens) known = header.StartsWith("Bearer ", StringComparison.Ordinal) && _tokens.Contains(header[7..]);
        return known ? result() : Results.Json(new { errors = new[] { new { status = "401", title = "Unauthorized" } } }, statusCode: 401);
    }

    /// <summary>An authorised call whose JSON body holds the record's attributes under data.attributes.</summary>
    private async Task<IResult> AuthorisedBody(HttpContext context, Func<JsonObject, IResult> result)
    {
        var body = await JsonNode.ParseAsync(context.Request.Body);
        return Authorised(context, () => body?["data"]?["attributes"] is JsonObject attributes
            ? result((JsonObject)attributes.DeepClone())
            : Results.Json(new { errors = new[] { new { status = "400", title = "Bad Request", detail = "data.attributes is missing" } } }, statusCode: 400));
    }
}
