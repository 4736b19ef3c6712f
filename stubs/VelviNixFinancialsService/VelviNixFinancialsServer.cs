// Stand-in for a VelviNix Financials (Ci Anywhere) web API, which cannot be reached from here. It serves, on
// 127.0.0.1, the calls 096's connector makes through the client library stand-in (stubs/VelviNix.FinancialsApis.Client):
//   POST {businessview|datamodel}/{record type}/search   the records it holds of that type (suppliers are chart
//        accounts) that match the search expression, a page at a time;
//   POST webservices/itp/documents   imports the documents (invoices with their lines and attachment): each is
//        recorded with a transaction number, unless a document names a supplier account it does not hold or has no
//        lines (then the import answers HasError with the messages and records nothing);
//   POST webservices/invoicedata, webservices/accounts/validate/{chart|ledger}   record the lines / check the accounts
//        against the supplier (chart) records it holds.
// Every call needs the user ID and password (Basic) it was started with; others get 401.
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.VelviNixFinancialsService;

public sealed class VelviNixFinancialsServer : IAsyncDisposable
{
    public record ImportedDocument(string TransactionId, string? SourceIdentifier, JsonObject Document);

    private readonly WebApplication _app;
    private readonly string _authorization;
    private int _next_transaction = 1000;

    /// <summary>The service URL (ends in /).</summary>
    public string BaseUrl { get; private set; } = string.Empty;

    public List<string> Requests { get; } = new();

    /// <summary>Records by type ("suppliers", "purchaseinvoices", ...), each a JSON object of the record's properties.</summary>
    public Dictionary<string, List<JsonObject>> Records { get; } = new(StringComparer.OrdinalIgnoreCase);

    public List<ImportedDocument> Documents { get; } = new();

    public List<JsonObject> InvoiceDataLines { get; } = new();

    private VelviNixFinancialsServer(string user_id, string password)
    {
        _authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user_id}:{password}"));
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapPost("/{kind}/{record_type}/search", (HttpContext c, string kind, string record_type) => Authorised(c, body =>
        {
            if (kind is not ("businessview" or "datamodel"))
            {
                return Results.NotFound();
            }
            var matches = RecordsOf(record_type).Where(record => Matches(record, body["expression"])).ToList();
            int page = Math.Max(1, (int?)body["page"] ?? 1);
            int page_size = Math.Max(1, (int?)body["pageSize"] ?? 100);
            var items = new JsonArray(matches.Skip((page - 1) * page_size).Take(page_size).Select(record => record.DeepClone()).ToArray());
            return Results.Json(new JsonObject { ["totalCount"] = matches.Count, ["items"] = items });
        }));
        _app.MapPost("/webservices/itp/documents", (HttpContext c) => Authorised(c, body =>
        {
            var documents = (body["documents"] as JsonArray ?? []).OfType<JsonObject>().ToList();
            var messages = new JsonArray();
            if (documents.Count == 0)
            {
                messages.Add(Message("ITP001", "The import holds no documents"));
            }
            foreach (var document in documents)
            {
                if (document["documentLines"] is not JsonArray { Count: > 0 })
                {
                    messages.Add(Message("ITP002", $"Document '{(string?)document["title"]}' has no lines"));
                }
                if (Property(document, "SupplierAccountNumber") is { } supplier
                    && !RecordsOf("suppliers").Any(record => string.Equals(Text(record, "AccountNumberInternal"), supplier, StringComparison.OrdinalIgnoreCase)))
                {
                    messages.Add(Message("ITP003", $"Supplier account '{supplier}' does not exist"));
                }
            }
            if (messages.Count > 0)
            {
                return Results.Json(new JsonObject { ["hasError"] = true, ["messages"] = messages, ["transactions"] = new JsonArray() });
            }
            var transactions = new JsonArray();
            lock (Documents)
            {
                foreach (var document in documents)
                {
                    string id = (++_next_transaction).ToString();
                    Documents.Add(new(id, (string?)body["sourceIdentifier"], document));
                    transactions.Add(new JsonObject
                    {
                        ["systemCode"] = "AP", ["sourceInstanceIdentifier"] = (string?)body["sourceIdentifierReference"],
                        ["transactionIdentifier"] = id, ["combinedTransactionIdentifier"] = $"AP-{id}",
                    });
                }
            }
            return Results.Json(new JsonObject { ["hasError"] = false, ["transactions"] = transactions });
        }));
        _app.MapPost("/webservices/invoicedata", (HttpContext c) => Authorised(c, body =>
        {
            var items = (body["items"] as JsonArray ?? []).OfType<JsonObject>().ToList();
            lock (InvoiceDataLines) InvoiceDataLines.AddRange(items.Select(item => (JsonObject)item.DeepClone()));
            return Results.Json(new JsonObject { ["items"] = new JsonArray(items.Select(_ => (JsonNode)new JsonObject()).ToArray()) });
        }));
        _app.MapPost("/webservices/accounts/validate/{by}", (HttpContext c, string by) => Authorised(c, body =>
        {
            string key = by == "chart" ? "chartName" : "ledgerName";
            string record_key = by == "chart" ? "ChartName" : "DefaultLedgerCode";
            var items = (body["items"] as JsonArray ?? []).OfType<JsonObject>().Select(item =>
            {
                bool held = RecordsOf("suppliers").Any(record =>
                    string.Equals(Text(record, "AccountNumberInternal"), (string?)item["accountNumber"], StringComparison.OrdinalIgnoreCase)
                    && string.Equals(Text(record, record_key), (string?)item[key], StringComparison.OrdinalIgnoreCase));
                return (JsonNode)new JsonObject
                {
                    ["messages"] = held ? new JsonArray() : new JsonArray(Message("ACC001", $"Account '{(string?)item["accountNumber"]}' is not in {by} '{(string?)item[key]}'")),
                };
            }).ToArray();
            return Results.Json(new JsonObject { ["items"] = new JsonArray(items) });
        }));
    }

    public void Add(string record_type, JsonObject record)
    {
        lock (Records)
        {
            if (!Records.TryGetValue(record_type, out var records))
            {
                Records[record_type] = records = new List<JsonObject>();
            }
            records.Add(record);
        }
    }

    private List<JsonObject> RecordsOf(string record_type)
    {
        lock (Records) return Records.TryGetValue(record_type, out var records) ? records.ToList() : new List<JsonObject>();
    }

    private static JsonObject Message(string code, string message) =>
        new() { ["code"] = code, ["message"] = message, ["notificationType"] = "Error", ["isError"] = true };

    private static string? Property(JsonObject document, string name) =>
        document["properties"] is JsonObject properties
            ? properties.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value?.ToString()
            : null;

    private static string? Text(JsonObject record, string field) =>
        record.FirstOrDefault(p => string.Equals(p.Key, field, StringComparison.OrdinalIgnoreCase)).Value?.ToString();

    /// <summary>A search expression: {"field","operator","value"}, {"and": [...]}, {"or": [...]}; none matches all.</summary>
    private static bool Matches(JsonObject record, JsonNode? expression)
    {
        if (expression is not JsonObject element)
        {
            return true;
        }
        if (element["and"] is JsonArray all)
        {
            return all.All(child => Matches(record, child));
        }
        if (element["or"] is JsonArray any)
        {
            return any.Any(child => Matches(record, child));
        }
        string actual = Text(record, (string?)element["field"] ?? "") ?? "";
        string value = (string?)element["value"] ?? "";
        return (string?)element["operator"] switch
        {
            "Equals" => string.Equals(actual, value, StringComparison.OrdinalIgnoreCase),
            "NotEquals" => !string.Equals(actual, value, StringComparison.OrdinalIgnoreCase),
            "Contains" => actual.Contains(value, StringComparison.OrdinalIgnoreCase),
            "StartsWith" => actual.StartsWith(value, StringComparison.OrdinalIgnoreCase),
            "EndsWith" => actual.EndsWith(value, StringComparison.OrdinalIgnoreCase),
            var other => throw new BadHttpRequestException($"Unknown search operator '{other}'"),
        };
    }

    private IResult Authorised(HttpContext context, Func<JsonNode, IResult> answer)
    {
        lock (Requests) Requests.Add(context.Request.Method + " " + context.Request.Path);
        if (context.Request.Headers.Authorization != _authorization)
        {
            return Results.Unauthorized();
        }
        JsonNode body = new JsonObject();
        if (context.Request.ContentLength > 0 || context.Request.Headers.TransferEncoding.Count > 0)
        {
            using var reader = new StreamReader(context.Request.Body);
            body = JsonNode.Parse(reader.ReadToEndAsync().GetAwaiter().GetResult()) ?? body;
        }
        return answer(body);
    }

    public static async Task<VelviNixFinancialsServer> StartAsync(string user_id, string password)
    {
        var server = new VelviNixFinancialsServer(user_id, password);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First() + "/";
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
