/*
 * Posts purchase bills through the connector, loaded through its manifest, to a local API server
 * that each test gets fresh. The server holds one company file, two suppliers, three accounts and
 * a 10% GST tax code. Bill builds the bill field set the way the host does, with fixed header
 * totals, one set per line item and a payment set, and maps it through FieldSetMapper.Map. The
 * first test looks up a supplier by ABN and posts a bill without payment; the second asks for a
 * payment, which the server declines, and then tries a company file the server lacks.
 */
using Connectors.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using Stubs.MyobAccountRightService;
using Contracts = Connectors.Tests.ConnectorHost.Contracts;
using HostContracts = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Finance.Tests.MyobAccountRight;

/// <summary>The MYOB AccountRight connector, loaded through its manifest, posting purchase bills to its stand-in API server.</summary>
public sealed class MyobAccountRightTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// These are static so the static Bill can reach them: bills name the supplier by its UID, and
    /// the payment draws on the bank account's UID.
    /// </summary>
    private static readonly Guid SupplierUid = Guid.NewGuid();
    private static readonly Guid BankUid = Guid.NewGuid();
    private readonly string _folder = Directory.CreateTempSubdirectory("myob").FullName;
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.MyobAccountRight.Client.Connector), "MYOB.AccountRight");
    private MyobAccountRightServer _server = null!;

    public async Task InitializeAsync()
    {
        // These are the company file name, user and password that Connection sends by default.
        _server = await MyobAccountRightServer.StartAsync("Harbour Trading", "Administrator", "pw-1");
        // Only this supplier has an ABN, which the lookup in the first test filters on.
        _server.Suppliers.Add(new(SupplierUid, "SUP001", "Harbour Timber Ltd", BuyingDetails: new("51824753556")));
        _server.Suppliers.Add(new(Guid.NewGuid(), "SUP002", "Coastal Freight"));
        _server.Accounts.Add(new(Guid.NewGuid(), "6-1000", "Building Materials"));
        _server.Accounts.Add(new(Guid.NewGuid(), "6-2000", "Freight Costs"));
        _server.Accounts.Add(new(BankUid, "1-1110", "Business Cheque Account"));
        // At 10% GST, the bill's 150.00 net gives the 15.00 tax and 165.00 gross written in Bill's
        // header.
        _server.TaxCodes.Add(new(Guid.NewGuid(), "GST", "Goods & Services Tax", 10m));
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Only the company file varies; a name the server lacks makes the connection test fail.
    /// </summary>
    private ISettings Connection(IContext context, string company_file = "Harbour Trading") =>
        Settings.Of(_connector.Instance.SettingDefinitions, context,
            ("ServiceURL", _server.BaseUrl), ("Username", "Administrator"), ("Password", "pw-1"), ("CompanyFile", company_file));

    /// <summary>The bill's field set as the host maps it: header fields, the line items made from the "Line Item" template, and the payment set.</summary>
    private static IFieldSet Bill(string supplier, params (string Description, string Account, string Total)[] lines)
    {
        (string, string)[] header =
        [
            ("Supplier", supplier), ("Invoice Number", "HT-4471"), ("Invoice Date", "2026-11-30"), ("Net Total", "150.00"),
            ("Tax Total", "15.00"), ("Gross Total", "165.00"), ("Is Tax Inclusive", "false"), ("Convert Purchase Order To Bill", ""),
        ];
        // The header totals are fixed whatever lines are passed, and both tests pass lines
        // totalling 150.00 to agree with them.
        var header_definitions = header.Select(f => Contracts.FieldDefinition(f.Item1)).ToList();
        var line_names = new[] { "Description", "Account", "Tax Code", "Total" };
        // Every line item sends Description, Account, Tax Code and Total in this order, and the
        // Tax Code is always GST.
        var line_definitions = line_names.Select(name => Contracts.FieldDefinition(name)).ToList();
        var line_template = new HostContracts.FieldSetDefinition
        {
            Name = "Line Item", ObjectType = HostContracts.FieldDefinitionObjectTypes.FieldSet, IsUserCustom = false, TemplateName = "Line Item",
            Fields = line_definitions, FieldSets = [], AllowArbitraryFieldNameEntry = false, AvailableFieldTypes = ["String"],
            ValueRequired = default, ValueRequiredDefault = default, Templates = new HostContracts.FieldTemplates { Fields = [], FieldSets = [] },
        };
        // The Line Items definition has no fields of its own; its rows carry the Line Item
        // template.
        var items = Contracts.FieldSetDefinition("Line Items", []);
        (string, string)[] payment_fields = [("Account", BankUid.ToString()), ("Date", "2026-12-01"), ("Total", "165.00")];
        // The payment pays the full 165.00 gross from the bank account.
        var payment_definitions = payment_fields.Select(f => Contracts.FieldDefinition(f.Item1)).ToList();
        var payment = Contracts.FieldSetDefinition("Payment", payment_definitions);
        var root = Contracts.FieldSetDefinition("Root", header_definitions, items, payment);
        return FieldSetMapper.Map(new HostContracts.FieldSet
        {
            Name = "Root", IsIgnored = false, Definition = root,
            Fields = header.Select((f, i) => Contracts.Field(header_definitions[i], f.Item2)).ToList(),
            FieldSets =
            [
                new HostContracts.FieldSet
                {
                    // Rows are named Line Item 1, Line Item 2 and so on from their position.
                    Name = "Line Items", IsIgnored = false, Definition = items, Fields = [],
                    FieldSets = lines.Select((line, n) => new HostContracts.FieldSet
                    {
                        Name = $"Line Item {n + 1}", IsIgnored = false, Definition = line_template, FieldSets = [],
                        Fields = new[] { line.Description, line.Account, "GST", line.Total }.Select((value, i) => Contracts.Field(line_definitions[i], value)).ToList(),
                    }).ToList(),
                },
                new HostContracts.FieldSet
                {
                    Name = "Payment", IsIgnored = false, Definition = payment, FieldSets = [],
                    Fields = payment_fields.Select((f, i) => Contracts.Field(payment_definitions[i], f.Item2)).ToList(),
                },
            ],
        });
    }

    [Fact]
    public async Task Bill_is_posted_with_its_lines_and_the_supplier_is_looked_up()
    {
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var connection = Connection(context);

        // The supplier lookup (the validation action) finds the supplier by its ABN on the server.
        var validation = _connector.Action<IValidation>("");
        // The query is a filter that the connector passes on as the $filter of the supplier
        // request, as the request-log check below confirms.
        var lookup = Settings.Of(validation.SettingDefinitions, context,
            ("LookupMode", "Select Supplier"), ("LookupQuery", "BuyingDetails/ABN eq '51824753556'"), ("UseCaching", "false"));
        Assert.Equal(ActionResult.Success, validation.ValidateValues(context, connection, lookup, [], new List<string>(), out var found));
        Assert.True(found, string.Join("; ", context.UserErrors));
        Assert.Contains(_server.Requests, r => r.Contains("/Contact/Supplier?$filter=BuyingDetails/ABN eq '51824753556'"));

        var upload = _connector.Action<IAsyncUploadDocument>("PurchaseBill");
        // PayBill false keeps this test to the bill alone, and the Service bill type comes back as
        // the bill's Layout.
        var settings = Settings.Of(upload.SettingDefinitions, context, ("BillType", "Service"), ("PayBill", "false"));
        var references = new PriraTor.ConnectorHost.Client.DocumentReferences();
        var document = Path.Combine(_folder, "bill.pdf");
        File.WriteAllText(document, "%PDF-1.4 bill HT-4471");
        var result = await upload.UploadDocumentAsync(context, connection, settings,
            Bill(SupplierUid.ToString(), ("Pine framing 90x45", "6-1000", "120.00"), ("Delivery", "6-2000", "30.00")), document, "", references, null!, CancellationToken.None);

        Assert.True(result == ActionResult.Success, string.Join("; ", context.UserErrors));
        var bill = Assert.Single(_server.Bills);
        // The TotalAmount of 165 is the 150.00 of lines plus 10% GST.
        Assert.Equal(("Service", "HT-4471", SupplierUid.ToString(), 165m), ((string?)bill["Layout"], (string?)bill["SupplierInvoiceNumber"], (string?)bill["Supplier"]!["UID"], (decimal)bill["TotalAmount"]!));
        // Bill lines name accounts by UID, so this maps them back to display ids for the check.
        var accounts = _server.Accounts.ToDictionary(a => a.UID.ToString(), a => a.DisplayID);
        Assert.Equal([("Pine framing 90x45", "6-1000", 120m), ("Delivery", "6-2000", 30m)],
            bill["Lines"]!.AsArray().Select(l => ((string?)l!["Description"], accounts[(string)l["Account"]!["UID"]!], (decimal)l["Total"]!)));
        // The first bill on a fresh server gets number 00000001.
        Assert.Equal("00000001", references.Single(r => r.Name == "BillNumber").InternalValue);
    }

    [Fact]
    public async Task Payment_is_declined_and_a_wrong_setting_gets_the_connectors_error()
    {
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var upload = _connector.Action<IAsyncUploadDocument>("PurchaseBill");
        // PayBill true makes the connector pay after posting the bill, and the server declines
        // that payment.
        var settings = Settings.Of(upload.SettingDefinitions, context, ("BillType", "Service"), ("PayBill", "true"));

        var paid = await upload.UploadDocumentAsync(context, Connection(context), settings,
            Bill(SupplierUid.ToString(), ("Pine framing 90x45", "6-1000", "150.00")), "bill.pdf", "", new PriraTor.ConnectorHost.Client.DocumentReferences(), null!, CancellationToken.None);
        // The bill was posted but the action still reports Error, with one message that wraps the
        // server's decline.
        Assert.Equal(ActionResult.Error, paid);
        Assert.StartsWith("Bill uploaded okay, but payment failed with error: ", Assert.Single(context.UserErrors));
        Assert.Contains("The payment was declined", context.UserErrors[0]);
        Assert.Single(_server.Bills);
        Assert.Empty(_server.Payments);

        // A company file the server does not hold: the connection test reports the connector's own error.
        var (connected, message) = await ((IConnectionTestFeature)_connector.Instance).TestConnection(context, Connection(context, "Nowhere Ltd"), CancellationToken.None);
        Assert.False(connected);
        Assert.Contains("Could not find company file Nowhere Ltd", message);
    }
}
