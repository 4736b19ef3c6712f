// Stand-in for a MYOB AccountRight API server (AccountRight Live's local API or the cloud API), which cannot be
// reached from here. It serves, on 127.0.0.1, the calls the MYOB AccountRight connector (115) makes through its SDK:
// GET / (the company files), GET {file}/CurrentUser, GET {file}/Contact/Supplier, {file}/GeneralLedger/Account and
// {file}/GeneralLedger/TaxCode (lists filtered, ordered and paged by their OData query with LinqToQuerystring, or one
// by UID), POST {file}/Purchase/Bill/{Item|Service|Professional|Miscellaneous} (a bill with its lines is stored under
// a new UID and the next bill number; its supplier must be one the file holds) and GET {file}/Purchase/Bill/{uid}.
// Every company-file call needs the file's credentials in x-myobapi-cftoken (base64 "user:password"), else 401.
// It is a billing service for payments: POST {file}/Purchase/SupplierPayment is declined (400, PaymentDeclined)
// unless the test's own call (AcceptPayments) lets payments through; each accepted payment is kept in Payments.
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using LinqToQuerystring;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.MyobAccountRightService;

public sealed class MyobAccountRightServer : IAsyncDisposable
{
    public sealed record BuyingDetails(string ABN);

    public sealed record Supplier(Guid UID, string DisplayID, string CompanyName, bool IsIndividual = false, bool IsActive = true, BuyingDetails BuyingDetails = null);

    public sealed record Account(Guid UID, string DisplayID, string Name, int Level = 4, bool IsHeader = false, bool IsActive = true);

    public sealed record TaxCode(Guid UID, string Code, string Description, decimal Rate);

    private static readonly string[] BillLayouts = ["Item", "Service", "Professional", "Miscellaneous"];

    // The API answers with the entities' own (Pascal-case) member names.
    private static readonly JsonSerializerOptions Json = new() { PropertyNamingPolicy = null };

    private readonly WebApplication _app;
    private readonly string _username;
    private readonly string _password;
    private bool _accept_payments;
    private int _bill_number;

    public Guid CompanyFileId { get; } = Guid.NewGuid();

    public string CompanyFileName { get; }

    public string BaseUrl { get; private set; } = string.Empty;

    public List<Supplier> Suppliers { get; } = new();

    public List<Account> Accounts { get; } = new();

    public List<TaxCode> TaxCodes { get; } = new();

    /// <summary>The bills posted, as the JSON the connector sent, with their UID, Number and layout added.</summary>
    public List<JsonObject> Bills { get; } = new();

    public List<JsonObject> Payments { get; } = new();

    /// <summary>The requests received: method, path and query.</summary>
    public List<string> Requests { get; } = new();

    /// <summary>Lets supplier payments through; until a test calls it every payment is declined.</summary>
    public void AcceptPayments() => _accept_payments = true;

    private MyobAccountRightServer(string company_file_name, string username, string password)
    {
        CompanyFileName = company_file_name;
        _username = username;
        _password = password;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            lock (Requests) Requests.Add($"{context.Request.Method} {context.Request.Path}{Uri.UnescapeDataString(context.Request.QueryString.Value ?? "")}");
            await next();
        });
        _app.MapGet("/", () => Results.Json(new[]
        {
            new { Id = CompanyFileId, Name = CompanyFileName, LibraryPath = $"C:\\MYOB\\{CompanyFileName}.myox", ProductVersion = "2024.2", Uri = $"{BaseUrl}/{CompanyFileId}" },
        }, Json));
        _app.MapGet("/{file:guid}/{**route}", (Guid file, string route, HttpRequest request) => Get(file, route, request));
        _app.MapPost("/{file:guid}/{**route}", async (Guid file, string route, HttpRequest request) =>
            Post(file, route, request, await JsonNode.ParseAsync(request.Body) as JsonObject));
    }

    private IResult Get(Guid file, string route, HttpRequest request)
    {
        if (Refused(file, request) is { } refused)
        {
            return refused;
        }
        var parts = route.Trim('/').Split('/');
        if (route.Equals("CurrentUser", StringComparison.OrdinalIgnoreCase))
        {
            return Results.Json(new { UserId = _username, Name = _username }, Json);
        }
        if (parts.Length == 3 && parts[0] == "Purchase" && parts[1] == "Bill" && Guid.TryParse(parts[2], out var bill_uid))
        {
            lock (Bills)
            {
                var bill = Bills.FirstOrDefault(b => (string?)b["UID"] == bill_uid.ToString());
                return bill is null ? NotFound(route) : Results.Content(bill.ToJsonString(), "application/json");
            }
        }
        var path = string.Join('/', parts.Take(2));
        var uid = parts.Length == 3 && Guid.TryParse(parts[2], out var g) ? g : (Guid?)null;
        return path switch
        {
            "Contact/Supplier" => List(Suppliers, s => s.UID, uid, request),
            "GeneralLedger/Account" => List(Accounts, a => a.UID, uid, request),
            "GeneralLedger/TaxCode" => List(TaxCodes, t => t.UID, uid, request),
            _ => NotFound(route),
        };
    }

    /// <summary>One entity by UID, or a page of the list after the request's OData query.</summary>
    private static IResult List<T>(List<T> items, Func<T, Guid> key, Guid? uid, HttpRequest request)
    {
        List<T> snapshot;
        lock (items) snapshot = items.ToList();
        if (uid is { } id)
        {
            var item = snapshot.FirstOrDefault(i => key(i) == id);
            return item is null ? NotFound(id.ToString()) : Results.Json(item, Json);
        }
        try
        {
            var page = snapshot.AsQueryable().LinqToQuerystring(request.QueryString.Value ?? string.Empty).ToList();
            return Results.Json(new { Items = page, NextPageLink = (string?)null, Count = page.Count }, Json);
        }
        catch (Exception ex) when (ex is FormatException or NotSupportedException or InvalidOperationException or ArgumentException)
        {
            return Error(StatusCodes.Status400BadRequest, "InvalidQuery", ex.Message, "$filter", 1);
        }
    }

    private IResult Post(Guid file, string route, HttpRequest request, JsonObject? body)
    {
        if (Refused(file, request) is { } refused)
        {
            return refused;
        }
        if (body is null)
        {
            return Error(StatusCodes.Status400BadRequest, "InvalidRequest", "The request has no JSON body", "Body", 2);
        }
        var parts = route.Trim('/').Split('/');
        if (parts.Length == 3 && parts[0] == "Purchase" && parts[1] == "Bill" && BillLayouts.Contains(parts[2]))
        {
            var supplier = (string?)body["Supplier"]?["UID"];
            lock (Suppliers)
            {
                if (supplier is null || !Suppliers.Any(s => s.UID.ToString() == supplier))
                {
                    return Error(StatusCodes.Status400BadRequest, "ValidationError", "The supplier is not in the company file", "Supplier", 10);
                }
            }
            var uid = Guid.NewGuid();
            body["UID"] = uid.ToString();
            body["Number"] = Interlocked.Increment(ref _bill_number).ToString("D8", CultureInfo.InvariantCulture);
            body["Layout"] = parts[2];
            lock (Bills) Bills.Add(body);
            return Results.Created($"{BaseUrl}/{file}/Purchase/Bill/{parts[2]}/{uid}", null);
        }
        if (route.Trim('/') == "Purchase/SupplierPayment")
        {
            if (!_accept_payments)
            {
                return Error(StatusCodes.Status400BadRequest, "PaymentDeclined", "The payment was declined", "SupplierPayment", 4102);
            }
            var uid = Guid.NewGuid();
            body["UID"] = uid.ToString();
            lock (Payments) Payments.Add(body);
            return Results.Created($"{BaseUrl}/{file}/Purchase/SupplierPayment/{uid}", null);
        }
        return NotFound(route);
    }

    /// <summary>401 without the file's credentials, 404 for another file.</summary>
    private IResult? Refused(Guid file, HttpRequest request)
    {
        if (file != CompanyFileId)
        {
            return NotFound(file.ToString());
        }
        var expected = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{_username}:{_password}"));
        if (request.Headers["x-myobapi-cftoken"].ToString() != expected)
        {
            return Error(StatusCodes.Status401Unauthorized, "InvalidCredentials", "The company file username or password is wrong", "Authorization", 1);
        }
        return null;
    }

    private static IResult NotFound(string what) =>
        Error(StatusCodes.Status404NotFound, "NotFound", $"'{what}' was not found", what, 404);

    private static IResult Error(int status, string name, string message, string details, int code) =>
        Results.Json(new { Errors = new[] { new { Name = name, Message = message, AdditionalDetails = details, ErrorCode = code, Severity = "Error" } } }, Json, statusCode: status);

    public static async Task<MyobAccountRightServer> StartAsync(string company_file_name, string username, string password)
    {
        var server = new MyobAccountRightServer(company_file_name, username, password);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First();
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
