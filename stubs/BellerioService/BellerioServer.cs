// Stand-in for the Bellerio PEPPOL e-invoicing API (single-user connection), which cannot be reached from here. It
// serves the calls 093's connector makes through 216's client, on 127.0.0.1, under <base>/EINVOICING/:
// POST oauth2/access_token (client credentials sent in the form) answers a bearer token; GET Suppliers lists the
// suppliers it holds; GET Purchase/?download=1 lists the purchase invoices not yet fetched; GET Purchase_json/{id}
// answers one invoice with its lines (amounts and tax worked out from each line's quantity, unit price and tax
// rate) and marks it fetched; GET files/{id}.pdf returns an invoice's PDF (its Attachment points there).
// Invoices reach it as a supplier sends them (ReceiveInvoice). Without a valid bearer token a call gets 401.
using System.Globalization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.BellerioService;

/// <summary>
/// Runs an in-process ASP.NET Core minimal-API host on a loopback port the system picks (port 0).
/// The constructor is therefore private, and StartAsync must be used: it starts the app and only
/// then reads the bound address into BaseUrl, which the invoice JSON puts into attachment links.
/// Suppliers, invoices and issued tokens live in in-memory lists that the caller's thread and the
/// request handlers share; adds and token checks take locks, while the queries read without one.
/// Authorised routes record path and query in Requests before the token check, so rejected calls
/// are listed too. Fetching one invoice raises its DownloadCount, which drops it from the
/// download=1 listing. The PDF route needs no token.
/// </summary>
public sealed class BellerioServer : IAsyncDisposable
{
    public record Supplier(string Id, string Name, string Email, string Nzbn);

    public record Line(string Name, decimal Quantity, decimal UnitPrice, int TaxPercent, string TaxCode = "S");

    public record Invoice(string Id, string Number, string SupplierId, string IssueDate, string DueDate, IReadOnlyList<Line> Lines, byte[]? Pdf = null)
    {
        public int DownloadCount { get; set; }
    }

    private readonly List<Supplier> _suppliers = new();
    private readonly List<Invoice> _invoices = new();
    private readonly HashSet<string> _tokens = new();
    private readonly WebApplication _app;

    public string ClientId { get; }

    public string ClientSecret { get; }

    public string BaseUrl { get; private set; } = string.Empty;

    public List<string> Requests { get; } = new();

    private BellerioServer(string client_id, string client_secret)
    {
        ClientId = client_id;
        ClientSecret = client_secret;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapPost("/EINVOICING/oauth2/access_token", async (HttpContext c) =>
        {
            var form = await c.Request.ReadFormAsync();
            if (form["grant_type"] != "client_credentials" || form["client_id"] != ClientId || form["client_secret"] != ClientSecret)
            {
                return Results.Json(new { error = "invalid_client", error_description = "Client authentication failed" }, statusCode: 401);
            }
            var token = Guid.NewGuid().ToString("N");
            lock (_tokens) _tokens.Add(token);
            return Results.Json(new { access_token = token, token_type = "Bearer", expires_in = 3600 });
        });
        _app.MapGet("/EINVOICING/Suppliers", (HttpContext c) => Authorised(c, () =>
            Ok(_suppliers.Select(s => new { id = s.Id, contact_name = s.Name, email = s.Email, abn = s.Nzbn }))));
        _app.MapGet("/EINVOICING/Purchase/", (HttpContext c) => Authorised(c, () =>
        {
            var unfetched = c.Request.Query["download"] == "1" ? _invoices.Where(i => i.DownloadCount == 0) : _invoices;
            return Ok(unfetched.Select(i => new
            {
                Id = i.Id, invoice_number = i.Number, issue_date = i.IssueDate, due_date = i.DueDate,
                amount = Total(i), sub_total = SubTotal(i), tax = Tax(i), download_count = i.DownloadCount
            }));
        }));
        _app.MapGet("/EINVOICING/Purchase_json/{id}", (HttpContext c, string id) => Authorised(c, () =>
        {
            var invoice = _invoices.FirstOrDefault(i => i.Id == id);
            if (invoice is null)
            {
                return Results.Json(new { success = false, message = $"Invoice {id} not found" }, statusCode: 404);
            }
            invoice.DownloadCount++;
            var supplier = _suppliers.FirstOrDefault(s => s.Id == invoice.SupplierId);
            return Ok(new
            {
                invoice_id = invoice.Id, InvoiceNumber = invoice.Number, SupplierNZBN = supplier?.Nzbn, SupplierName = supplier?.Name,
                SupplierEmail = supplier?.Email, IssueDate = invoice.IssueDate, DueDate = invoice.DueDate, Amount = Total(invoice),
                TaxExclusiveAmount = SubTotal(invoice), TaxAmount = Tax(invoice), download_count = invoice.DownloadCount,
                CurrencyCode = "NZD", CountryCode = "NZ",
                Attachment = invoice.Pdf is null ? null : new[] { new { file_name = $"{invoice.Id}.pdf", file_url = $"{BaseUrl}/EINVOICING/files/{invoice.Id}.pdf" } },
                items = invoice.Lines.Select((l, n) => new
                {
                    line_id = (n + 1).ToString(CultureInfo.InvariantCulture), name = l.Name, description = l.Name, quantity = l.Quantity,
                    unit_price = l.UnitPrice, amount = l.Quantity * l.UnitPrice, tax_amount = LineTax(l), tax_per = l.TaxPercent, tax_code = l.TaxCode
                })
            });
        }));
        _app.MapGet("/EINVOICING/files/{id}.pdf", (string id) =>
            _invoices.FirstOrDefault(i => i.Id == id)?.Pdf is { } pdf ? Results.Bytes(pdf, "application/pdf") : Results.NotFound());
    }

    public void AddSupplier(Supplier supplier)
    {
        lock (_suppliers) _suppliers.Add(supplier);
    }

    /// <summary>An invoice a supplier sends through the PEPPOL network; it waits to be fetched.</summary>
    public void ReceiveInvoice(Invoice invoice)
    {
        lock (_invoices) _invoices.Add(invoice);
    }

    public Invoice Find(string id) => _invoices.Single(i => i.Id == id);

    private static decimal LineTax(Line line) => Math.Round(line.Quantity * line.UnitPrice * line.TaxPercent / 100m, 2);

    private static decimal SubTotal(Invoice invoice) => invoice.Lines.Sum(l => l.Quantity * l.UnitPrice);

    private static decimal Tax(Invoice invoice) => invoice.Lines.Sum(LineTax);

    private static decimal Total(Invoice invoice) => SubTotal(invoice) + Tax(invoice);

    private static IResult Ok(object data) => Results.Json(new { success = true, data });

    private IResult Authorised(HttpContext context, Func<IResult> result)
    {
        lock (Requests) Requests.Add(context.Request.Path + context.Request.QueryString);
        var header = context.Request.Headers.Authorization.ToString();
        bool known;
        lock (_tokens) known = header.StartsWith("Bearer ", StringComparison.Ordinal) && _tokens.Contains(header[7..]);
        return known ? result() : Results.Json(new { success = false, message = "Unauthorized" }, statusCode: 401);
    }

    public static async Task<BellerioServer> StartAsync(string client_id, string client_secret)
    {
        var server = new BellerioServer(client_id, client_secret);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First();
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
