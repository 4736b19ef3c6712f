// Stand-in for the Ixlevan Authority Web API (accounts payable), which cannot be reached from here. It serves the calls the
// purchases connector (247) makes through 243's clients, on 127.0.0.1, over the records its owner adds:
// POST api/v1/login answers a bearer token for the registered user (status "Error" for any other credentials); every
// other call needs that token (401 without it). The OCR API's lists (api/v1/accountspayable/ocr/<list>: gstcodes,
// creditorcategorysites, availablepurchaseorders, availablepurchaseorders/totals, memotypes, invoices, requisitioners,
// heldinvoicestatustypecodes) answer the rows added with Add(list, row) through their OData $filter/$orderby/$top/$skip;
// moduleparameters answers ModuleParameters; api/v1/accountspayable/creditors/{id}/categories answers the "categories"
// rows of that creditor. POST heldinvoices/noorder|ordertotals|orderlines stores a held invoice (its creditor and category,
// or its order, must be held) and answers its new id; heldinvoices/{id}/attachments (multipart) and heldinvoices/{id}/memos
// add to it. Answers are the API's wrapper {"result", "resultCount", "totalCount", "status", "errors"}.
// The Authority Altitude API (230's clients, used by the Altitude connector (202)) is served by the same stand-in: its
// accounts-payable calls go to the same paths; its OData module endpoints (api/v2/...) answer the rows added under their
// path; and POST idsrv/core/connect/token answers a bearer token to the OAuth password grant of the registered client
// and user (400 invalid_client / invalid_grant otherwise).
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.IxlevanAuthorityService;

public sealed class IxlevanAuthorityServer : IAsyncDisposable
{
    public sealed record Attachment(string FileName, string Description, byte[] Content);

    public sealed class HeldInvoice(long id, string kind, JsonObject data)
    {
        public long Id { get; } = id;
        public string Kind { get; } = kind;
        public JsonObject Data { get; } = data;
        public List<Attachment> Attachments { get; } = new();
        public List<JsonObject> Memos { get; } = new();
    }

    private const string OCR = "/api/v1/accountspayable/ocr/";
    private readonly Dictionary<string, List<JsonObject>> _lists = new(StringComparer.OrdinalIgnoreCase);
    private readonly List<HeldInvoice> _heldInvoices = new();
    private readonly HashSet<string> _tokens = new();
    private readonly (string UserName, string Password) _user;
    private readonly (string? Id, string? Secret) _client;
    private readonly WebApplication _app;
    private long _nextId = 1000;

    public string BaseUrl { get; private set; } = string.Empty;

    public JsonObject ModuleParameters { get; set; } = new();

    public IReadOnlyList<HeldInvoice> HeldInvoices => _heldInvoices;

    public List<string> Requests { get; } = new();

    private IxlevanAuthorityServer(string user_name, string password, string? client_id, string? client_secret)
    {
        _user = (user_name, password);
        _client = (client_id, client_secret);
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();

        _app.MapPost("/api/v1/login", (Func<HttpContext, Task<IResult>>)(async c =>
        {
            lock (Requests) Requests.Add(c.Request.Path);
            var login = await JsonNode.ParseAsync(c.Request.Body) as JsonObject;
            if ((string?)login?["userName"] != _user.UserName || (string?)login?["password"] != _user.Password)
                return Answer(null, "Invalid username or password");

            var token = Guid.NewGuid().ToString("N");
            // Tokens are never removed from _tokens, so a token stays accepted long after the hour
            // that expiresIn and expiryDateUtc announce.
            lock (_tokens) _tokens.Add(token);
            return Answer(new JsonObject { ["accessToken"] = token, ["tokenType"] = "Bearer", ["expiresIn"] = 3600, ["expiryDateUtc"] = DateTime.UtcNow.AddHours(1).ToString("O") });
        }));

        _app.MapPost("/idsrv/core/connect/token", (Func<HttpContext, Task<IResult>>)(async c =>
        {
            lock (Requests) Requests.Add(c.Request.Path);
            var form = await c.Request.ReadFormAsync();
            if (_client.Id == null || form["client_id"] != _client.Id || form["client_secret"] != _client.Secret)
                return Results.Json(new { error = "invalid_client" }, statusCode: StatusCodes.Status400BadRequest);
            // A grant type other than password is answered invalid_grant here, whereas OAuth 2.0
            // names that case unsupported_grant_type.
            if (form["grant_type"] != "password" || form["username"] != _user.UserName || form["password"] != _user.Password)
                return Results.Json(new { error = "invalid_grant" }, statusCode: StatusCodes.Status400BadRequest);

            var token = Guid.NewGuid().ToString("N");
            lock (_tokens) _tokens.Add(token);
            return Results.Json(new { access_token = token, token_type = "Bearer", expires_in = 3600, scope = form["scope"].ToString() });
        }));
        _app.MapGet("/api/v2/{**path}", (Func<HttpContext, Task<IResult>>)(c => Authorised(c, () => Task.FromResult(Query(c, Rows(c.Request.Path.Value!.TrimStart('/')))))));

        foreach (var list in new[] { "gstcodes", "creditorcategorysites", "availablepurchaseorders", "availablepurchaseorders/totals", "memotypes", "invoices", "requisitioners", "heldinvoicestatustypecodes" })
            _app.MapGet(OCR + list, (Func<HttpContext, Task<IResult>>)(c => Authorised(c, () => Task.FromResult(Query(c, Rows(list))))));
        _app.MapGet("/api/v1/accountspayable/heldinvoicestatustypecodes", (Func<HttpContext, Task<IResult>>)(c => Authorised(c, () => Task.FromResult(Query(c, Rows("heldinvoicestatustypecodes"))))));
        _app.MapGet("/api/v1/accountspayable/creditors/{creditorId:int}/categories", (Func<HttpContext, Task<IResult>>)(c => Authorised(c, () =>
            Task.FromResult(Query(c, Rows("categories").Where(row => (int?)row["creditorId"] == int.Parse((string)c.Request.RouteValues["creditorId"]!)))))));
        _app.MapGet(OCR + "moduleparameters", (Func<HttpContext, Task<IResult>>)(c => Authorised(c, () => Task.FromResult(Answer(ModuleParameters.DeepClone())))));

        _app.MapPost(OCR + "heldinvoices/{kind}", (Func<HttpContext, Task<IResult>>)(c => Authorised(c, async () =>
        {
            var kind = (string)c.Request.RouteValues["kind"]!;
            if (await JsonNode.ParseAsync(c.Request.Body) is not JsonObject data || kind is not ("noorder" or "ordertotals" or "orderlines"))
                return Answer(null, "A held invoice needs its data");

            var missing = kind switch
            {
                "noorder" => Rows("creditorcategorysites").Any(site => (int?)site["creditorId"] == (int?)data["creditorId"] && (int?)site["categoryCode"] == (int?)data["categoryCode"])
                    ? null : $"Creditor {data["creditorId"]} has no category {data["categoryCode"]}",
                "ordertotals" => Rows("availablepurchaseorders/totals").Any(order => (int?)order["orderId"] == (int?)data["purchaseOrderId"])
                    ? null : $"Purchase order {data["purchaseOrderId"]} is not available",
                _ => (data["invoiceLines"] as JsonArray)?.Count > 0 ? null : "A held invoice with order lines needs its lines"
            };
            if (missing != null) return Answer(null, missing);

            HeldInvoice invoice;
            lock (_heldInvoices) _heldInvoices.Add(invoice = new HeldInvoice(++_nextId, kind, data));
            return Answer(new JsonObject { ["id"] = invoice.Id });
        })));
        _app.MapPost(OCR + "heldinvoices/{id:long}/attachments", (Func<HttpContext, Task<IResult>>)(c => Authorised(c, async () =>
        {
            if (Find(c) is not { } invoice) return Results.NotFound();
            var form = await c.Request.ReadFormAsync();
            var file = form.Files["file"];
            if (file == null) return Answer(null, "An attachment needs its file");
            using var content = new MemoryStream();
            await file.CopyToAsync(content);
            lock (invoice.Attachments) invoice.Attachments.Add(new Attachment(form["fileName"].ToString(), form["description"].ToString(), content.ToArray()));
            return Answer(new JsonObject { ["message"] = "Attachment added" });
        })));
        _app.MapPost(OCR + "heldinvoices/{id:long}/memos", (Func<HttpContext, Task<IResult>>)(c => Authorised(c, async () =>
        {
            if (Find(c) is not { } invoice) return Results.NotFound();
            if (await JsonNode.ParseAsync(c.Request.Body) is not JsonObject memo || string.IsNullOrEmpty((string?)memo["text"]))
                return Answer(null, "A memo needs its text");
            if (!Rows("memotypes").Any(type => (int?)type["type"] == (int?)memo["type"]))
                return Answer(null, $"Memo type {memo["type"]} does not exist");
            lock (invoice.Memos) invoice.Memos.Add(memo);
            return Answer(new JsonObject { ["message"] = "Memo added" });
        })));
    }

    public void Add(string list, JsonObject row)
    {
        lock (_lists) Rows(list).Add(row);
    }

    private List<JsonObject> Rows(string list)
    {
        lock (_lists)
        {
            if (!_lists.TryGetValue(list, out var rows)) _lists[list] = rows = new List<JsonObject>();
            return rows;
        }
    }

    private HeldInvoice? Find(HttpContext c)
    {
        var id = long.Parse((string)c.Request.RouteValues["id"]!);
        lock (_heldInvoices) return _heldInvoices.FirstOrDefault(invoice => invoice.Id == id);
    }

    private static IResult Query(HttpContext c, IEnumerable<JsonObject> rows)
    {
        var query = c.Request.Query;
        List<JsonObject> all = rows.ToList(), found;
        try
        {
            found = ODataFilter.Apply(all, query["$filter"], query["$orderby"], query["$top"], query["$skip"]).ToList();
        }
        catch (FormatException ex)
        {
            return Results.Text(new JsonObject { ["status"] = "Error", ["errors"] = new JsonArray(ex.Message) }.ToJsonString(), "application/json", statusCode: StatusCodes.Status400BadRequest);
        }
        var answer = Answer(new JsonArray(found.Select(row => (JsonNode)row.DeepClone()).ToArray()), null, found.Count);
        return answer;
    }

    private static IResult Answer(JsonNode? result, string? error = null, int? count = null)
    {
        var body = new JsonObject { ["status"] = error == null ? "Success" : "Error", ["timestamp"] = DateTime.UtcNow.ToString("O") };
        if (result != null) body["result"] = result;
        if (count != null) { body["resultCount"] = count; body["totalCount"] = count; }
        if (error != null) body["errors"] = new JsonArray(error);
        return Results.Text(body.ToJsonString(), "application/json");
    }

    private async Task<IResult> Authorised(HttpContext c, Func<Task<IResult>> result)
    {
        lock (Requests) Requests.Add(c.Request.Path + c.Request.QueryString);
        var authorization = c.Request.Headers.Authorization.ToString();
        bool known;
        // Only the exact prefix "Bearer " with that casing and a single space is recognised, and a
        // token never expires here.
        lock (_tokens) known = authorization.StartsWith("Bearer ") && _tokens.Contains(authorization["Bearer ".Length..]);
        return known ? await result() : Results.StatusCode(StatusCodes.Status401Unauthorized);
    }

    /// <summary>Starts the stand-in for the user (Login, or the OAuth password grant of the client given).</summary>
    public static async Task<IxlevanAuthorityServer> StartAsync(string user_name, string password, string? client_id = null, string? client_secret = null)
    {
        var server = new IxlevanAuthorityServer(user_name, password, client_id, client_secret);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/');
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
