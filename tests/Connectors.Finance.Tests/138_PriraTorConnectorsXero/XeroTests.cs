/*
 * Posts bills through the connector's Invoice upload action to a local Accounting API server, then
 * checks the invoice, line items, attachment and payment the server stored. InitializeAsync seeds
 * contacts, accounts and a tax rate, and points the client library at the server through an
 * environment variable. The connector is built with an OAuth2 handler factory for a user signed in
 * with the same token the server accepts. Bill builds the host-side field set tree from the
 * Template and Instance helpers and maps it with FieldSetMapper. Upload then writes a small PDF
 * into a temporary folder and hands both to the action.
 */
using Connectors.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using Stubs.XeroService;
using Contracts = Connectors.Tests.ConnectorHost.Contracts;
using HostContracts = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Finance.Tests.Xero;

/// <summary>The Xero connector (desktop), loaded through its manifest, posting bills to its stand-in Accounting API.</summary>
public sealed class XeroTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// The same token is given to the server as the one it accepts and to the connector as the
    /// signed-in user's token; if they differ, every call is refused.
    /// </summary>
    private const string AccessToken = "xero-access-token-1";
    /// <summary>
    /// SupplierId is static so the seeded contact and the bills built in each test refer to the
    /// same contact id.
    /// </summary>
    private static readonly Guid SupplierId = Guid.NewGuid();
    /// <summary>
    /// Each test instance gets its own temporary folder, which Dispose deletes with everything in
    /// it.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("xero").FullName;
    // The host hands the connector its OAuth2 handler factory, for a user already signed in with the token the stand-in accepts.
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.Xero.Client.Connector), "Xero.OAuth2",
        OAuth2Services.SignedIn(AccessToken));
    private XeroServer _server = null!;

    public async Task InitializeAsync()
    {
        // The organisation name given here is what Tenant joins with the server's tenant id.
        _server = await XeroServer.StartAsync("Harbour Trading", AccessToken);
        // This contact's tax number, once its spaces are removed, is the value the validation
        // lookup searches for.
        _server.Contacts.Add(new(SupplierId, "Harbour Timber Ltd", "accounts@harbourtimber.example", "51 824 753 556"));
        _server.Contacts.Add(new(Guid.NewGuid(), "Coastal Freight", TaxNumber: "11 222 333 444"));
        _server.Accounts.Add(new(Guid.NewGuid(), "453", "Office Expenses"));
        _server.Accounts.Add(new(Guid.NewGuid(), "425", "Freight & Courier"));
        // The account coded 090 is the one the second test's payment is drawn from.
        _server.Accounts.Add(new(Guid.NewGuid(), "090", "Business Bank Account", "BANK", "NONE", true));
        // Every line item's Tax Rate field is INPUT, which matches this rate's type.
        _server.TaxRates.Add(new("GST on Expenses", "INPUT", 10m));
        // The client library sends its calls to the address this variable names (else the Accounting API's).
        Environment.SetEnvironmentVariable("XERO_API_BASE_ADDRESS", _server.BaseUrl);
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Only the Tenant setting is given. The second test passes an empty string to reach the
    /// connector's tenant error.
    /// </summary>
    private ISettings Connection(IContext context, string tenant) =>
        Settings.Of(_connector.Instance.SettingDefinitions, context, ("Tenant", tenant));

    /// <summary>
    /// The tenant setting combines the organisation name and the server's tenant id, separated by "
    /// || ".
    /// </summary>
    private string Tenant => $"Harbour Trading || {_server.TenantId}";

    /// <summary>The bill's field set as the host maps it: header fields, the line items and payments made from their templates.</summary>
    private static IFieldSet Bill(Guid contact, (string Description, string Account, string Total, string Tax)[] lines, (string Account, string Amount)? payment = null)
    {
        (string, string)[] header =
        [
            ("Invoice Type", "ACCPAY"), ("Status Code", "DRAFT"), ("Contact ID", contact.ToString("B")), ("Invoice Number", "HT-4471"),
            ("Invoice Date", "2026-11-30"), ("Due Date", "2026-12-20"), ("Is Tax Inclusive", "false"), ("Attach Document", "true"),
            ("Attach Document To Invoice", ""),
        ];
        // There is one definition per header field, in the same order, so the Fields line below
        // can pair each value with its definition by index.
        var header_definitions = header.Select(f => Contracts.FieldDefinition(f.Item1)).ToList();
        var tracking = Contracts.FieldSetDefinition("Tracking Categories", []);
        var line_names = new[] { "Description", "Account Code", "Total", "Tax Amount", "Tax Rate" };
        // Line items are made from a "Line Item" template that nests a Tracking Categories
        // definition. Each instance gets an ignored, empty Tracking Categories set to match.
        var line_template = Template("Line Item", line_names, tracking);
        var payment_names = new[] { "Account Code", "Amount", "Date" };
        var payment_template = Template("Payment", payment_names);
        var items = Contracts.FieldSetDefinition("Line Items", []);
        var payments = Contracts.FieldSetDefinition("Payments", []);
        // The root definition nests the header field definitions and the two set definitions,
        // mirroring the field set tree built below.
        var root = Contracts.FieldSetDefinition("Root", header_definitions, items, payments);
        return FieldSetMapper.Map(new HostContracts.FieldSet
        {
            Name = "Root", IsIgnored = false, Definition = root,
            Fields = header.Select((f, i) => Contracts.Field(header_definitions[i], f.Item2)).ToList(),
            FieldSets =
            [
                new HostContracts.FieldSet
                {
                    // Each line becomes "Line Item n", numbered from 1. The fifth value is always
                    // INPUT, filling the Tax Rate slot of line_names.
                    Name = "Line Items", IsIgnored = false, Definition = items, Fields = [],
                    FieldSets = lines.Select((line, n) => Instance($"Line Item {n + 1}", line_template,
                        [line.Description, line.Account, line.Total, line.Tax, "INPUT"],
                        new HostContracts.FieldSet { Name = "Tracking Categories", IsIgnored = true, Definition = tracking, Fields = [], FieldSets = [] })).ToList(),
                },
                new HostContracts.FieldSet
                {
                    Name = "Payments", IsIgnored = payment is null, Definition = payments, Fields = [],
                    FieldSets = payment is { } p ? [Instance("Payment 1", payment_template, [p.Account, p.Amount, "2026-12-01"])] : [],
                },
            ],
        });
    }

    /// <summary>
    /// Builds a set definition whose Name and TemplateName are the same, with one string field per
    /// name in the given order. Instance relies on that order.
    /// </summary>
    private static HostContracts.FieldSetDefinition Template(string name, string[] fields, params HostContracts.FieldSetDefinition[] sets) => new()
    {
        Name = name, ObjectType = HostContracts.FieldDefinitionObjectTypes.FieldSet, IsUserCustom = false, TemplateName = name,
        Fields = fields.Select(f => Contracts.FieldDefinition(f)).ToList(), FieldSets = sets.ToList(), AllowArbitraryFieldNameEntry = false,
        AvailableFieldTypes = ["String"], ValueRequired = default, ValueRequiredDefault = default,
        Templates = new HostContracts.FieldTemplates { Fields = [], FieldSets = [] },
    };

    /// <summary>
    /// Pairs values with template.Fields by position, so values may not have more entries than the
    /// template has fields, or the index lookup throws.
    /// </summary>
    private static HostContracts.FieldSet Instance(string name, HostContracts.FieldSetDefinition template, string[] values, params HostContracts.FieldSet[] sets) => new()
    {
        Name = name, IsIgnored = false, Definition = template, FieldSets = sets.ToList(),
        Fields = values.Select((value, i) => Contracts.Field(template.Fields[i], value)).ToList(),
    };

    /// <summary>
    /// Writes a file named bill.pdf with fixed text and uploads it with the bill. Each call
    /// overwrites the same file in the test's folder.
    /// </summary>
    private async Task<ActionResult> Upload(ApplicationContext context, ISettings connection, IFieldSet bill)
    {
        var upload = _connector.Action<IAsyncUploadDocument>("Invoice");
        var document = Path.Combine(_folder, "bill.pdf");
        File.WriteAllText(document, "%PDF-1.4 bill HT-4471");
        return await upload.UploadDocumentAsync(context, connection, Settings.Of(upload.SettingDefinitions, context), bill, document, "",
            new PriraTor.ConnectorHost.Client.DocumentReferences(), null!, CancellationToken.None);
    }

    [Fact]
    public async Task Bill_is_posted_with_its_lines_and_the_supplier_is_looked_up()
    {
        // A new service scope from the connector's container gives this test's context its own
        // scoped services.
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var connection = Connection(context, Tenant);

        // The supplier lookup (the validation action) finds the contact by its ABN with the API's LINQ where clause.
        var validation = _connector.Action<IValidation>("");
        var lookup = Settings.Of(validation.SettingDefinitions, context, ("LookupType", "Contact"),
            ("LookupQuery", "TaxNumber != NULL and TaxNumber.Replace(\" \",\"\") = \"51824753556\""), ("UseCaching", "false"));
        // ValidateValues reports through found whether a contact matched. The user errors are
        // printed if the assertion fails.
        Assert.Equal(ActionResult.Success, validation.ValidateValues(context, connection, lookup, [], new List<string>(), out var found));
        Assert.True(found, string.Join("; ", context.UserErrors));
        // The query reaches the server as the where clause of a GET on Contacts, not as a
        // client-side filter.
        Assert.Contains(_server.Requests, r => r.StartsWith("GET /Contacts?where=TaxNumber != NULL"));

        // The bill has two lines: 120.00 with 12.00 tax, and 30.00 with 3.00 tax.
        var result = await Upload(context, connection, Bill(SupplierId, [("Pine framing 90x45", "453", "120.00", "12.00"), ("Delivery", "425", "30.00", "3.00")]));

        Assert.True(result == ActionResult.Success, string.Join("; ", context.UserErrors));
        var invoice = Assert.Single(_server.Invoices);
        // The expected total of 165 is the two line totals (150) plus their tax (15).
        Assert.Equal(("ACCPAY", "DRAFT", "HT-4471", SupplierId.ToString(), 165m),
            ((string?)invoice["Type"], (string?)invoice["Status"], (string?)invoice["InvoiceNumber"], (string?)invoice["Contact"]!["ContactID"], (decimal)invoice["Total"]!));
        // Each line keeps its description and account code, its total arrives as LineAmount, and
        // the tax rate INPUT arrives as TaxType.
        Assert.Equal([("Pine framing 90x45", "453", 120m, "INPUT"), ("Delivery", "425", 30m, "INPUT")],
            invoice["LineItems"]!.AsArray().Select(l => ((string?)l!["Description"], (string?)l["AccountCode"], (decimal)l["LineAmount"]!, (string?)l["TaxType"])));
        // The uploaded file is attached to the posted invoice under its file name, with its bytes
        // unchanged.
        var attachment = Assert.Single(_server.Attachments);
        Assert.Equal(((string?)invoice["InvoiceID"], "bill.pdf", "%PDF-1.4 bill HT-4471"),
            (attachment.InvoiceId.ToString(), attachment.FileName, System.Text.Encoding.UTF8.GetString(attachment.Content)));
    }

    [Fact]
    public async Task Payment_is_declined_and_a_wrong_setting_gets_the_connectors_error()
    {
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);

        // This bill has one line of 150.00 plus 15.00 tax and a payment of 165.00 from account
        // 090, which the server declines.
        var paid = await Upload(context, Connection(context, Tenant), Bill(SupplierId, [("Pine framing 90x45", "453", "150.00", "15.00")], ("090", "165.00")));
        // The action fails, but the invoice posted before the payment remains. Invoices therefore
        // holds one entry and Payments none.
        Assert.Equal(ActionResult.Failed, paid);
        Assert.Equal("Failed to upload payment: Payment declined", Assert.Single(context.UserErrors));
        Assert.Single(_server.Invoices);
        Assert.Empty(_server.Payments);

        // A tenant setting that names no tenant: the connection test reports the connector's own error.
        var (connected, message) = await ((IConnectionTestFeature)_connector.Instance).TestConnection(context, Connection(context, ""), CancellationToken.None);
        Assert.False(connected);
        Assert.Equal("Invalid Tenant Name and Id defined in connection settings", message);
    }
}
