// Stand-in for the Blackbaud SKY API (Financial Edge NXT accounts payable and general ledger), which cannot be
// reached from here. It serves, on 127.0.0.1, the calls the SKY API client stand-in (stubs/Blackbaud.SkyApi) makes for
// the Financial Edge NXT connectors (174, 249): under accountspayable/v1/ the vendors it holds (list with search_text,
// one vendor, its addresses and 1099 default box numbers), the invoices posted to it (POST invoices records the invoice
// with its distributions, custom fields and box numbers and answers its record id; GET invoices lists them by vendor
// name, invoice number and record id), invoice attachments (multipart: the record and the file), media types, invoice
// custom fields, tax entities and transaction codes with their values; under generalledger/v1/ the accounts and
// projects it holds. Every call needs the bearer token and the subscription key (Bb-Api-Subscription-Key) it was
// started with: otherwise 401. An invoice for a vendor it does not hold gets 400 with the API's error body.
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.FinancialEdgeNxtService;

public sealed class FinancialEdgeNxtServer : IAsyncDisposable
{
    public record Vendor(int VendorId, string VendorName, string UiDefinedId, string CustomerNumber);

    public record Account(int AccountId, string AccountNumber, string Description);

    public record Project(int ProjectId, string UiProjectId, string Description);

    /// <summary>An attachment posted to an invoice: its record (as JSON) and the file's bytes (none for a link).</summary>
    public record Attachment(int RecordId, JsonObject Record, byte[]? Content);

    private readonly WebApplication _app;
    private readonly string _access_token;
    private readonly string _subscription_key;
    private int _next_record_id = 1000;

    public string BaseUrl { get; private set; } = string.Empty;

    public List<string> Requests { get; } = new();

    public List<Vendor> Vendors { get; } = new();

    public List<Account> Accounts { get; } = new();

    public List<Project> Projects { get; } = new();

    public List<string> MediaTypes { get; } = new();

    /// <summary>The invoices posted, by record id, as the client sent them (snake_case JSON).</summary>
    public Dictionary<int, JsonObject> Invoices { get; } = new();

    public List<Attachment> Attachments { get; } = new();

    private FinancialEdgeNxtServer(string access_token, string subscription_key)
    {
        _access_token = access_token;
        _subscription_key = subscription_key;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        const string AP = "/accountspayable/v1/";
        const string GL = "/generalledger/v1/";
        _app.MapGet(AP + "attachments/mediatypes", (HttpContext c) => Authorised(c, () =>
            Results.Json(new { results = MediaTypes.Select(value => new { value }) })));
        _app.MapGet(AP + "invoices/customfields", (HttpContext c) => Authorised(c, () => Results.Json(new { results = Array.Empty<object>() })));
        _app.MapGet(AP + "taxentities", (HttpContext c) => Authorised(c, () => Results.Json(new { value = Array.Empty<object>() })));
        _app.MapGet(AP + "transactioncodes", (HttpContext c) => Authorised(c, () => Results.Json(Array.Empty<object>())));
        _app.MapGet(AP + "vendors", (HttpContext c) => Authorised(c, () =>
        {
            var query = c.Request.Query;
            var found = Vendors.Where(vendor => Contains(vendor.VendorName, query["search_text"]) && Contains(vendor.VendorName, query["vendor_name"])
                                                && (string.IsNullOrEmpty(query["ui_defined_id"]) || vendor.UiDefinedId == query["ui_defined_id"]))
                               .Select(vendor => new { vendor_id = vendor.VendorId, vendor_name = vendor.VendorName, ui_defined_id = vendor.UiDefinedId, customer_number = vendor.CustomerNumber });
            return Page(c, found);
        }));
        _app.MapGet(AP + "vendors/{id:int}", (HttpContext c, int id) => Authorised(c, () =>
            Vendors.FirstOrDefault(v => v.VendorId == id) is { } vendor
                ? Results.Json(new { vendor_id = vendor.VendorId, vendor_name = vendor.VendorName, ui_defined_id = vendor.UiDefinedId })
                : Results.NotFound()));
        _app.MapGet(AP + "vendors/{id:int}/addresses", (HttpContext c, int id) => Authorised(c, () => Results.Json(new { count = 0, results = Array.Empty<object>() })));
        _app.MapGet(AP + "vendors/{id:int}/1099information", (HttpContext c, int id) => Authorised(c, () => Results.Json(new { default_box_numbers = Array.Empty<object>() })));
        _app.MapGet(AP + "invoices", (HttpContext c) => Authorised(c, () =>
        {
            var query = c.Request.Query;
            KeyValuePair<int, JsonObject>[] invoices;
            lock (Invoices) invoices = Invoices.ToArray();
            var found = invoices
                .Select(pair => (Id: pair.Key, VendorId: (int?)pair.Value["vendor_id"], Number: (string?)pair.Value["invoice_number"]))
                .Where(invoice => (string.IsNullOrEmpty(query["vendor_name"]) || Vendors.Any(v => v.VendorId == invoice.VendorId && v.VendorName == query["vendor_name"]))
                                  && (string.IsNullOrEmpty(query["invoice_number"]) || invoice.Number == query["invoice_number"])
                                  && Contains(invoice.Id.ToString(), query["record_id_like"]))
                .Select(invoice => new { invoice_id = invoice.Id, vendor_id = invoice.VendorId, invoice_number = invoice.Number });
            return Page(c, found);
        }));
        _app.MapPost(AP + "invoices", (Func<HttpContext, Task<IResult>>)(async c =>
        {
            var invoice = await JsonNode.ParseAsync(c.Request.Body) as JsonObject;
            return Authorised(c, () =>
            {
                int? vendor_id = (int?)invoice?["vendor_id"];
                if (invoice is null || Vendors.All(v => v.VendorId != vendor_id))
                {
                    return Results.Json(new { error = "Invalid vendor", details = new[] { $"Vendor {vendor_id} does not exist." } }, statusCode: 400);
                }
                int record_id = Interlocked.Increment(ref _next_record_id);
                lock (Invoices) Invoices[record_id] = invoice;
                return Results.Json(new { record_id });
            });
        }));
        _app.MapPost(AP + "invoices/attachments", (Func<HttpContext, Task<IResult>>)(async c =>
        {
            var form = await c.Request.ReadFormAsync();
            var record = JsonNode.Parse(form["attachment"].ToString()) as JsonObject;
            byte[]? content = null;
            if (form.Files["file"] is { } file)
            {
                using var stream = new MemoryStream();
                await file.CopyToAsync(stream);
                content = stream.ToArray();
            }
            return Authorised(c, () =>
            {
                int? parent_id = (int?)record?["parent_id"];
                bool known;
                lock (Invoices) known = parent_id is not null && Invoices.ContainsKey(parent_id.Value);
                if (record is null || !known)
                {
                    return Results.Json(new { error = "Invalid parent", details = new[] { $"Invoice {parent_id} does not exist." } }, statusCode: 400);
                }
                int record_id = Interlocked.Increment(ref _next_record_id);
                lock (Attachments) Attachments.Add(new Attachment(record_id, record, content));
                return Results.Json(new { record_id });
            });
        }));
        _app.MapGet(GL + "accounts", (HttpContext c) => Authorised(c, () =>
            Page(c, Accounts.Where(account => Contains(account.AccountNumber, c.Request.Query["account_number"]) && Contains(account.Description, c.Request.Query["description"]))
                            .Select(account => new { account_id = account.AccountId, account_number = account.AccountNumber, description = account.Description }))));
        _app.MapGet(GL + "projects", (HttpContext c) => Authorised(c, () =>
            Page(c, Projects.Where(project => Contains(project.UiProjectId + " " + project.Description, c.Request.Query["search_text"]))
                            .Select(project => new { project_id = project.ProjectId, ui_project_id = project.UiProjectId, description = project.Description }))));
    }

    public static async Task<FinancialEdgeNxtServer> StartAsync(string access_token, string subscription_key)
    {
        var server = new FinancialEdgeNxtServer(access_token, subscription_key);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First() + "/";
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    private static bool Contains(string value, Microsoft.Extensions.Primitives.StringValues text) =>
        string.IsNullOrEmpty(text) || value.Contains(text.ToString(), StringComparison.OrdinalIgnoreCase);

    /// <summary>One page of a list (offset, limit) with the count of all it holds.</summary>
    private static IResult Page<T>(HttpContext context, IEnumerable<T> items)
    {
        var all = items.ToList();
        int offset = int.TryParse(context.Request.Query["offset"], out var o) ? o : 0;
        int limit = int.TryParse(context.Request.Query["limit"], out var l) ? l : 500;
        return Results.Json(new { count = all.Count, value = all.Skip(offset).Take(limit) });
    }

    private IResult Authorised(HttpContext context, Func<IResult> result)
    {
        lock (Requests) Requests.Add(context.Request.Method + " " + context.Request.Path + context.Request.QueryString);
        bool known = context.Request.Headers.Authorization.ToString() == "Bearer " + _access_token
                     && context.Request.Headers["Bb-Api-Subscription-Key"].ToString() == _subscription_key;
        return known ? result() : Results.Json(new { statusCode = 401, message = "Access denied due to invalid subscription key or token." }, statusCode: 401);
    }
}
