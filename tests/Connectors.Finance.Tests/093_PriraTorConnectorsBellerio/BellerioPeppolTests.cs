/*
 * Runs the connector, loaded through its manifest, against a local HTTP server that xUnit starts
 * afresh for each test in InitializeAsync with one supplier. Each test also gets a fresh temporary
 * folder, and both the server and the folder are torn down afterwards. Connection builds the
 * connector's single-user settings from the server's client credentials. The tests run the
 * connection test and the BulkImportInvoices action, which writes each received invoice into the
 * folder as a PDF and an XML file, then check those files and the server's request log.
 */
using System.Xml.Linq;
using Connectors.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Stubs.BellerioService;

namespace Connectors.Finance.Tests.Bellerio;

/// <summary>The Bellerio PEPPOL connector (single-user connection), loaded through its manifest, importing the invoices its stand-in received.</summary>
public sealed class BellerioPeppolTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// Import output lands here; Dispose deletes it recursively along with everything the import
    /// wrote.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("bellerio").FullName;
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.Bellerio.PEPPOL.Client.Connector), "Bellerio.PEPPOL", OAuth2Services.Add);
    private BellerioServer _server = null!;

    public async Task InitializeAsync()
    {
        // The client id and secret here are what Connection sends by default, so passing any other
        // secret makes the server refuse the token.
        _server = await BellerioServer.StartAsync("app-1", "secret-1");
        _server.AddSupplier(new("S1", "Harbour Timber Ltd", "accounts@harbourtimber.example", "9429041234567"));
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    private ISettings Connection(IContext context, string service_url, string secret = "secret-1") =>
        Settings.Of(_connector.Instance.SettingDefinitions, context,
            ("ServiceUrl", service_url), ("ConnectionType", "Single-User"), ("ClientId", "app-1"), ("ClientSecret", secret));

    [Fact]
    public async Task Received_invoice_is_imported_with_its_lines_and_the_supplier_is_looked_up()
    {
        // Line tax is the last number taken as a percentage: 12 × 8.50 = 102.00 with 15.30 tax,
        // and 1 × 40 = 40.00 with 6.00 tax. These sum to the 142.00 subtotal, 21.30 tax and 163.30
        // amount checked below.
        _server.ReceiveInvoice(new("INV-77", "77", "S1", "2026-11-30", "2026-12-20",
            [new("Pine framing 90x45", 12m, 8.50m, 15), new("Delivery", 1m, 40m, 15)], "%PDF-1.4 invoice 77"u8.ToArray()));
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var connection = Connection(context, _server.BaseUrl + "/");

        var (connected, message) = await ((IConnectionTestFeature)_connector.Instance).TestConnection(context, connection, CancellationToken.None);
        Assert.True(connected, message);
        // The connection test is required to have called the supplier list.
        Assert.Contains("/EINVOICING/Suppliers", _server.Requests);

        var action = _connector.Action<IJobImportDocuments>("BulkImportInvoices");
        var import = Settings.Of(action.SettingDefinitions, context, ("DownloadLimit", "0"), ("PlaceholderDocumentPath", Path.Combine(_folder, "none.pdf")));
        var result = await action.ImportDocumentsAsync(context, connection, import, [], [], _folder);

        // Appending the user errors makes a failure show the connector's own messages.
        Assert.True(result.Result == ActionProviderResult.Accepted, result.ErrorMessage + string.Join("; ", context.UserErrors));
        // Files are named by the invoice id rather than its number, and the PDF bytes are written
        // exactly as received.
        Assert.Equal("%PDF-1.4 invoice 77", File.ReadAllText(Path.Combine(_folder, "INV-77.pdf")));
        var xml = XDocument.Load(Path.Combine(_folder, "INV-77.xml")).Root!;
        Assert.Equal(("77", "Harbour Timber Ltd", "142.00", "21.30", "163.30"),
            ((string?)xml.Element("InvoiceNumber"), (string?)xml.Element("SupplierName"), (string?)xml.Element("SubTotal"), (string?)xml.Element("Tax"), (string?)xml.Element("Amount")));
        // Lines are found as any element with a UnitPrice child, so the check holds wherever the
        // XML nests them.
        var lines = xml.Descendants().Where(e => e.Element("UnitPrice") is not null).ToList();
        Assert.Equal([("Pine framing 90x45", "12.00", "8.50", "15.30"), ("Delivery", "1.00", "40.00", "6.00")],
            lines.Select(l => ((string?)l.Element("Name"), (string?)l.Element("Quantity"), (string?)l.Element("UnitPrice"), (string?)l.Element("TaxAmount"))));
        // The server counts fetches, so this proves the import fetched the invoice exactly once.
        Assert.Equal(1, _server.Find("INV-77").DownloadCount);
    }

    [Fact]
    public async Task Wrong_settings_get_the_connectors_own_errors()
    {
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var action = _connector.Action<IJobImportDocuments>("BulkImportInvoices");
        var import = Settings.Of(action.SettingDefinitions, context, ("PlaceholderDocumentPath", Path.Combine(_folder, "none.pdf")));

        var relative = await action.ImportDocumentsAsync(context, Connection(context, "bellerio.local"), import, [], [], _folder);
        Assert.Equal(ActionProviderResult.Unauthorised, relative.Result);
        Assert.Contains("Service URL is not formatted correctly: Value=bellerio.local", Assert.Single(context.UserErrors));

        // A wrong client secret gets no token: the supplier list is refused and the connection test fails.
        var (connected, _) = await ((IConnectionTestFeature)_connector.Instance).TestConnection(context, Connection(context, _server.BaseUrl + "/", "wrong"), CancellationToken.None);
        Assert.False(connected);
        // Exactly these two entries show that the malformed-URL import above sent nothing to the
        // server, and that the refused secret led to two supplier requests.
        Assert.Equal(["/EINVOICING/Suppliers", "/EINVOICING/Suppliers"], _server.Requests);
    }
}
