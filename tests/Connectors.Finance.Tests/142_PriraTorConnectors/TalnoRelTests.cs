/*
 * Exercises the connector's accounts payable invoice upload and its contact lookup against a local
 * server seeded with attachment types, a work order and two supplier contacts. The upload test
 * checks the chain the server records: the file stored as an attachment on the job, the invoice
 * pointing at that attachment, and the work order written back with the attachment id. The lookup
 * runs through a ServiceConnector built from the same connector type. The second test checks the
 * connector's errors for a malformed server URL and a refused password. A temporary folder holds
 * the uploaded files and is deleted in Dispose.
 */
using System.Text.Json.Nodes;
using Connectors.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Actions;
using Stubs.TalnoRelService;
using Contracts = Connectors.Tests.ConnectorHost.Contracts;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Finance.Tests.TalnoRel;

/// <summary>The TalnoRel connector, loaded through its manifest, posting an accounts payable invoice to the stand-in and looking up the supplier by its ABN.</summary>
public sealed class TalnoRelTests : IAsyncLifetime, IDisposable
{
    private const string CONNECTOR_ID = "TalnoRel";

    private readonly string _folder = Directory.CreateTempSubdirectory("talnorel").FullName;
    /// <summary>
    /// OAuth2Services.Add is passed to the connector's service registration; the scopes the tests
    /// create from _connector.Services come from that container.
    /// </summary>
    private readonly ManifestConnector _connector = new(Type.GetType("PriraTor.Connectors.TalnoRel.Client.Connector, PriraTor.Connectors.TalnoRel", throwOnError: true)!, CONNECTOR_ID, OAuth2Services.Add);
    private TalnoRelServer _server = null!;

    public async Task InitializeAsync()
    {
        // The server accepts only this client id, secret, user name and password, which are the
        // same values Connection supplies.
        _server = await TalnoRelServer.StartAsync("scan-app", "app-secret", "accounts", "s3cret-pw");
        _server.AttachmentTypes.Add(new("at-1", new JsonObject { ["label"] = "Photo" }));
        // The upload's ATTACHMENTTYPE of "Invoice" matches this type's label, so the stored
        // attachment is expected to carry at-2.
        _server.AttachmentTypes.Add(new("at-2", new JsonObject { ["label"] = "Invoice" }));
        // The work order's job id, version and status are expected back unchanged after the
        // connector writes the work order with the attachment linked.
        _server.WorkOrders.Add(new("wo-7", new JsonObject { ["label"] = "WO-7", ["jobId"] = "job-100", ["version"] = 3, ["workOrderStatus"] = "Open" }));
        _server.Contacts.Add(new("c-501", new JsonObject { ["name"] = "Harbour Timber Ltd", ["abn"] = "51824753556", ["contactType"] = "Supplier" }));
        // The lookup test searches for this second contact's ABN, so the first contact must not
        // match.
        _server.Contacts.Add(new("c-502", new JsonObject { ["name"] = "Hillside Stationery", ["abn"] = "33102417032", ["contactType"] = "Supplier" }));
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Returns raw name and value pairs rather than settings, so a test can replace a single entry,
    /// as the wrong-password case does.
    /// </summary>
    private (string, string)[] Connection(string service_url) =>
        [("ServerUrl", service_url), ("ClientId", "scan-app"), ("ClientSecret", "app-secret"), ("UserName", "accounts"), ("Password", "s3cret-pw")];

    /// <summary>
    /// All pairs become fields of one flat field set, mapped to the client interface by
    /// FieldSetMapper.
    /// </summary>
    private static IFieldSet Invoice(params (string Name, string Value)[] fields) => FieldSetMapper.Map(Contracts.FieldSet(fields));

    [Fact]
    public async Task Invoice_is_posted_with_its_attachment_and_the_supplier_is_looked_up_by_abn()
    {
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var document = Path.Combine(_folder, "inv-2041.txt");
        // The file's text is checked byte for byte against what the server stores as the
        // attachment's content.
        File.WriteAllText(document, "Invoice 2041\nPine framing 90x45;12;8.50\nDelivery;1;40.00\n");

        var upload = _connector.Action<IAsyncUploadDocument>("UploadJobAPInvoice");
        // LinkAttachmentToWorkOrder set to true is what leads the connector to send the work order
        // back with the attachment id.
        var result = await upload.UploadDocumentAsync(context, Settings.Of(_connector.Instance.SettingDefinitions, context, Connection(_server.BaseUrl)),
            Settings.Of(upload.SettingDefinitions, context, [("LinkAttachmentToWorkOrder", "true")]),
            Invoice(("INVOICENUMBER", "2041"), ("JOBID", "job-100"), ("APINVOICESTATUS", "New"), ("WORKORDERID", "wo-7"), ("AMOUNT", "142.00"),
                ("INVOICEDDATE", "2026-12-01"), ("DUEDATE", "2026-12-31"), ("NOTAX", "false"), ("ATTACHMENTTYPE", "Invoice"),
                ("AttachmentName", "AP Invoice 2041"), ("ACCOUNTNUMBER", "5-1200")),
            document, string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);

        // The context log is appended to the user errors, so a failure shows what the connector
        // did.
        Assert.True(result == ActionResult.Success, string.Join("; ", context.UserErrors) + context.Log);
        var (attachment, content) = Assert.Single(_server.Attachments);
        Assert.Equal("Invoice 2041\nPine framing 90x45;12;8.50\nDelivery;1;40.00\n", System.Text.Encoding.UTF8.GetString(content));
        // The attachment is filed on the job (objectType Job, objectId job-100). Its description
        // comes from AttachmentName and its fileName from the uploaded path.
        Assert.Equal(("at-2", "job-100", "Job", "AP Invoice 2041", "inv-2041.txt"), ((string?)attachment.Attributes["attachmentTypeId"],
            (string?)attachment.Attributes["objectId"], (string?)attachment.Attributes["objectType"], (string?)attachment.Attributes["description"], (string?)attachment.Attributes["fileName"]));
        var invoice = Assert.Single(_server.AccountsPayableInvoices);
        // The invoice's attachmentId equals the stored attachment's id, so the attachment must
        // exist before the invoice is posted.
        Assert.Equal(("2041", "job-100", "wo-7", "New", "5-1200", attachment.Id), ((string?)invoice["invoiceNumber"], (string?)invoice["jobId"],
            (string?)invoice["workOrderId"], (string?)invoice["accountsPayableInvoiceStatusName"], (string?)invoice["accountNumber"], (string?)invoice["attachmentId"]));
        Assert.Equal(142.00m, (decimal)invoice["amount"]!);
        Assert.False((bool)invoice["noTax"]!);
        // The work order is sent back with what it held and the attachment linked.
        var work_order = Assert.Single(_server.WorkOrders).Attributes;
        Assert.Equal((attachment.Id, "job-100", 3, "Open"), ((string?)work_order["attachmentId"], (string?)work_order["jobId"], (int)work_order["version"]!, (string?)work_order["workOrderStatus"]));

        // The supplier lookup runs through the service connector, as the routing server runs it: the ABN is no contact id, so the connector searches by ABN.
        using var service = new ServiceConnector(_connector.Instance.GetType(), CONNECTOR_ID, OAuth2Services.Add);
        // The lookup action is taken from the service connector, which has its own context and
        // settings builders.
        var lookup = service.Action<ILookup>("ContactLookup");
        // Null is passed as the authorisation argument, and the connection settings come from the
        // same pairs as the upload.
        var found = await lookup.LookupValuesAsync(service.Context, service.ConnectionSettings(Connection(_server.BaseUrl)), null!,
            service.ActionSettings(lookup, ("SearchFilter", "33102417032"), ("OutputFormat", "ID | Name | ContactType")), CancellationToken.None);

        Assert.Equal(StatusCodes.Success, found.Status);
        // The single value joins id, name and contact type with "||", in the order OutputFormat
        // lists them.
        Assert.Equal("c-502||Hillside Stationery||Supplier", Assert.Single(found.Values!).Value);
        // The ABN is first tried as a contact id, then found through a search query containing it;
        // both requests must appear in the server's log.
        Assert.Contains("GET /v2/contacts/33102417032", _server.Requests);
        Assert.Contains(_server.Requests, request => request.StartsWith("GET /v2/contacts?q=") && request.Contains("33102417032"));
    }

    [Fact]
    public async Task Wrong_settings_get_the_connectors_own_errors()
    {
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var document = Path.Combine(_folder, "inv-2042.txt");
        File.WriteAllText(document, "Invoice 2042");
        var upload = _connector.Action<IAsyncUploadDocument>("UploadJobAPInvoice");
        var fields = Invoice(("INVOICENUMBER", "2042"), ("JOBID", "job-100"), ("ATTACHMENTTYPE", "Invoice"), ("AttachmentName", "AP Invoice 2042"));

        // "prime-server" is not a well-formed URL, and the connector reports it with the value it
        // was given.
        var result = await upload.UploadDocumentAsync(context, Settings.Of(_connector.Instance.SettingDefinitions, context, Connection("prime-server")),
            Settings.Of(upload.SettingDefinitions, context), fields, document, string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);
        Assert.Equal(ActionResult.Failed, result);
        Assert.Equal("Service URL is not formatted correctly: Value=prime-server", Assert.Single(context.UserErrors));

        // A wrong password is refused by the service's sign-in: the connection test fails and nothing is stored.
        var connection = Settings.Of(_connector.Instance.SettingDefinitions, context,
            [.. Connection(_server.BaseUrl).Where(setting => setting.Item1 != "Password"), ("Password", "wrong")]);
        // The connection test fails because the server refuses the sign-in with the wrong
        // password.
        var (connected, _) = await ((IConnectionTestFeature)_connector.Instance).TestConnection(context, connection, CancellationToken.None);
        Assert.False(connected);
        // Neither the failed upload nor the refused connection stored anything on the server.
        Assert.Empty(_server.Attachments);
        Assert.Empty(_server.AccountsPayableInvoices);
    }
}
