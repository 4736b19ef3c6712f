// Stand-in for the Xero Accounting API, which cannot be reached from here. It serves, on 127.0.0.1, the calls the
// Xero connector (138) makes through its SDK: GET Contacts, Accounts, TaxRates, Currencies, Items, TrackingCategories
// (filtered by the API's LINQ "where" clause and "order" with System.Linq.Dynamic.Core; Contacts paged by 100) and
// Organisation; PUT Invoices (a bill or sales invoice with its line items is stored under a new InvoiceID, its
// totals worked out from the lines; its contact must be one the tenant holds, its line account codes and tax types
// ones it knows, else 400 with the API's validation errors) and PUT Invoices/{id}/Attachments/{file name}.
// Every call needs the bearer token and the xero-tenant-id the server was started with, else 401/403.
// It is a billing service for payments: PUT Payments is declined (400, a validation error) unless the test's own
// call (AcceptPayments) lets payments through; each accepted payment is kept in Payments.
using System.Globalization;
using System.Linq.Dynamic.Core;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.XeroService;

public sealed class XeroServer : IAsyncDisposable
{
    public sealed record Contact(Guid ContactID, string Name, string? EmailAddress = null, string? TaxNumber = null, bool IsSupplier = true, bool IsCustomer = false);

    public sealed record Account(Guid AccountID, string Code, string Name, string Type = "EXPENSE", string TaxType = "INPUT", bool EnablePaymentsToAccount = false);

    public sealed record TaxRate(string Name, string TaxType, decimal EffectiveRate, string Status = "ACTIVE");

    public sealed record Attachment(Guid InvoiceId, string FileName, byte[] Content);

    private const int PAGE_SIZE = 100;
    private static readonly JsonSerializerOptions Json = new() { PropertyNamingPolicy = null };

    private readonly WebApplication _app;
    private readonly string _access_token;
    private bool _accept_payments;

    public Guid TenantId { get; } = Guid.NewGuid();

    public string OrganisationName { get; }

    public string BaseUrl { get; private set; } = string.Empty;

    public List<Contact> Contacts { get; } = new();

    public List<Account> Accounts { get; } = new();

    public List<TaxRate> TaxRates { get; } = new();

    /// <summary>The invoices received, as the JSON the connector sent, with their InvoiceID and totals added.</summary>
    public List<JsonObject> Invoices { get; } = new();

    public List<Attachment> Attachments { get; } = new();

    public List<JsonObject> Payments { get; } = new();

    /// <summary>The requests received: method, path and decoded query.</summary>
    public List<string> Requests { get; } = new();

    /// <summary>Lets payments through; until a test calls it every payment is declined.</summary>
    public void AcceptPayments() => _accept_payments = true;

    private XeroServer(string organisation_name, string access_token)
    {
        OrganisationName = organisation_name;
        _access_token = access_token;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            lock (Requests) Requests.Add($"{context.Request.Method} {context.Request.Path}{Uri.UnescapeDataString(context.Request.QueryString.Value ?? "")}");
            if (context.Request.Headers.Authorization.ToString() != $"Bearer {_access_token}")
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                await context.Response.WriteAsJsonAsync(new { Title = "Unauthorized", Status = 401, Detail = "AuthenticationUnsuccessful" });
                return;
            }
            if (context.Request.Headers["xero-tenant-id"].ToString() != TenantId.ToString())
            {
                context.Response.StatusCode = StatusCodes.Status403Forbidden;
                await context.Response.WriteAsJsonAsync(new { Title = "Forbidden", Status = 403, Detail = "AuthenticationUnsuccessful" });
                return;
            }
            await next();
        });
        _app.MapGet("/Contacts", (HttpRequest request) => List("Contacts", Contacts, request, paged: true));
        _app.MapGet("/Accounts", (HttpRequest request) => List("Accounts", Accounts, request));
        _app.MapGet("/TaxRates", (HttpRequest request) => List("TaxRates", TaxRates, request));
        // Currencies, Items and TrackingCategories always answer an empty list here, whatever the
        // test sets up, while Xero lists the organisation's own, and its Currencies always holds
        // at least the base currency.
        _app.MapGet("/Currencies", (HttpRequest request) => List("Currencies", new List<object>(), request));
        _app.MapGet("/Items", (HttpRequest request) => List("Items", new List<object>(), request));
        _app.MapGet("/TrackingCategories", (HttpRequest request) => List("TrackingCategories", new List<object>(), request));
        // Only OrganisationID and Name are answered, while Xero's Organisation also carries fields
        // such as the base currency and country code.
        _app.MapGet("/Organisation", () => Results.Json(new { Organisations = new[] { new { OrganisationID = TenantId, Name = OrganisationName } } }, Json));
        _app.MapPut("/Invoices", async (HttpRequest request) => PutInvoices(await JsonNode.ParseAsync(request.Body) as JsonObject));
        _app.MapPut("/Invoices/{id:guid}/Attachments/{file_name}", async (Guid id, string file_name, HttpRequest request) =>
        {
            lock (Invoices)
            {
                if (!Invoices.Any(i => (string?)i["InvoiceID"] == id.ToString()))
                {
                    return Validation($"Invoice {id} could not be found");
                }
            }
            using var content = new MemoryStream();
            await request.Body.CopyToAsync(content);
            lock (Attachments) Attachments.Add(new Attachment(id, file_name, content.ToArray()));
            return Results.Json(new { Attachments = new[] { new { AttachmentID = Guid.NewGuid(), FileName = file_name, ContentLength = content.Length } } }, Json);
        });
        _app.MapPut("/Payments", async (HttpRequest request) =>
        {
            var payment = await JsonNode.ParseAsync(request.Body) as JsonObject;
            if (!_accept_payments)
            {
                return Validation("Payment declined");
            }
            // Once payments are let through, any body is stored as given, without the checks Xero
            // makes on the payment's invoice, account and amount.
            payment!["PaymentID"] = Guid.NewGuid().ToString();
            lock (Payments) Payments.Add(payment);
            return Results.Json(new { Payments = new[] { payment } }, Json);
        });
    }

    /// <summary>A list after the request's where/order (the API's LINQ syntax) and page.</summary>
    private static IResult List<T>(string name, List<T> items, HttpRequest request, bool paged = false)
    {
        List<T> snapshot;
        lock (items) snapshot = items.ToList();
        IQueryable<T> query = snapshot.AsQueryable();
        try
        {
            if (request.Query["where"].ToString() is { Length: > 0 } where)
            {
                query = query.Where(where);
            }
            if (request.Query["order"].ToString() is { Length: > 0 } order)
            {
                query = query.OrderBy(order);
            }
        }
        catch (Exception ex) when (ex is System.Linq.Dynamic.Core.Exceptions.ParseException or InvalidOperationException or ArgumentException)
        {
            return Results.Json(new { ErrorNumber = 16, Type = "QueryParseException", Message = ex.Message }, Json, statusCode: StatusCodes.Status400BadRequest);
        }
        if (paged && int.TryParse(request.Query["page"], out var page) && page > 0)
        {
            query = query.Skip((page - 1) * PAGE_SIZE).Take(PAGE_SIZE);
        }
        return Results.Json(new Dictionary<string, object> { [name] = query.ToList() }, Json);
    }

    private IResult PutInvoices(JsonObject? body)
    {
        var invoices = body?["Invoices"]?.AsArray();
        if (invoices is null || invoices.Count == 0)
        {
            return Validation("No invoices were given");
        }
        var stored = new List<JsonObject>();
        foreach (var node in invoices)
        {
            var invoice = (JsonObject)node!.DeepClone();
            var errors = new List<string>();
            var contact = (string?)invoice["Contact"]?["ContactID"];
            lock (Contacts)
            {
                // Only a ContactID the server holds passes here, while Xero also takes a contact
                // given by Name alone and finds it or makes a new one.
                if (contact is null || !Contacts.Any(c => c.ContactID.ToString() == contact))
                {
                    errors.Add("A valid contact is required");
                }
            }
            var lines = invoice["LineItems"]?.AsArray() ?? [];
            if (lines.Count == 0)
            {
                errors.Add("At least one line item is required");
            }
            decimal sub_total = 0, total_tax = 0;
            foreach (var line in lines)
            {
                var account = (string?)line!["AccountCode"];
                lock (Accounts)
                {
                    if (account is not null && !Accounts.Any(a => a.Code == account))
                    {
                        errors.Add($"Account code '{account}' is not a valid code for this document.");
                    }
                }
                var tax_type = (string?)line["TaxType"];
                lock (TaxRates)
                {
                    if (tax_type is not null && !TaxRates.Any(t => t.TaxType == tax_type))
                    {
                        errors.Add($"The TaxType code '{tax_type}' does not exist or cannot be used for this type of transaction.");
                    }
                }
                var amount = (decimal?)line["LineAmount"] ?? ((decimal?)line["Quantity"] ?? 1) * ((decimal?)line["UnitAmount"] ?? 0);
                // A line without TaxAmount adds no tax here, while Xero works the tax out from the
                // rate of the line's tax type.
                var tax = (decimal?)line["TaxAmount"] ?? 0;
                line["LineAmount"] = amount;
                sub_total += (string?)invoice["LineAmountTypes"] == "Inclusive" ? amount - tax : amount;
                total_tax += tax;
            }
            if (errors.Count > 0)
            {
                return Validation(errors.ToArray());
            }
            invoice["InvoiceID"] = Guid.NewGuid().ToString();
            invoice["SubTotal"] = sub_total;
            invoice["TotalTax"] = total_tax;
            invoice["Total"] = sub_total + total_tax;
            lock (Invoices) Invoices.Add(invoice);
            stored.Add(invoice);
        }
        return Results.Json(new { Invoices = stored }, Json);
    }

    /// <summary>The API's validation error answer.</summary>
    private static IResult Validation(params string[] messages) =>
        Results.Json(new
        {
            ErrorNumber = 10,
            Type = "ValidationException",
            Message = "A validation exception occurred",
            Elements = new[] { new { ValidationErrors = messages.Select(m => new { Message = m }).ToArray() } },
        }, Json, statusCode: StatusCodes.Status400BadRequest);

    public static async Task<XeroServer> StartAsync(string organisation_name, string access_token)
    {
        var server = new XeroServer(organisation_name, access_token);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First();
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
