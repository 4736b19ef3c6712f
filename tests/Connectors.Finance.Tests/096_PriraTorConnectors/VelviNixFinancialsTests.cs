/*
 * Exercises the financials connector, loaded through its manifest, against a local web API that
 * each test gets fresh with two AP suppliers. Invoice builds an invoice field set the way the host
 * does and passes it through FieldSetMapper.Map. Upload writes a small PDF into the temp folder
 * and sends it with the field set through the UploadInvoice action, returning the result and the
 * references the connector filled in. The tests read what the server stored, validate suppliers by
 * either registration number, repeat an upload under a comma-decimal culture, and check the
 * connector's errors for a refused supplier, a blank URL and a wrong password.
 */
using System.Globalization;
using System.Text.Json.Nodes;
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using Stubs.VelviNixFinancialsService;
using Contracts = Connectors.Tests.ConnectorHost.Contracts;
using HostContracts = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Finance.Tests.VelviNixFinancials;

/// <summary>The VelviNix Financials (Ci Anywhere) connector, loaded through its manifest, importing an AP invoice to its stand-in web API and validating the supplier.</summary>
public sealed class VelviNixFinancialsTests : IAsyncLifetime, IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("velvinix").FullName;
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.VelviNix.Financials.Client.Connector), "VelviNix.Financials.CiA");
    private VelviNixFinancialsServer _server = null!;

    public async Task InitializeAsync()
    {
        // The user id and password match Connection's defaults; the wrong-password check depends
        // on any other value being refused.
        _server = await VelviNixFinancialsServer.StartAsync("ap-clerk", "pw-1");
        // The supplier validation finds this record by BusinessRegisterNumber, and uploads name it
        // by its AccountNumberInternal.
        _server.Add("suppliers", new JsonObject
        {
            ["AccountNumberInternal"] = "HARB01", ["Description"] = "Harbour Timber Ltd", ["BusinessRegisterNumber"] = "51824753556",
            ["ChartType"] = "AP", ["ChartName"] = "CAUAP", ["Status"] = "A",
        });
        _server.Add("suppliers", new JsonObject
        {
            ["AccountNumberInternal"] = "COAS02", ["Description"] = "Coastal Freight", ["BusinessRegisterNumber"] = "11222333444",
            ["ChartType"] = "AP", ["ChartName"] = "CAUAP", ["Status"] = "A",
        });
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Every test uses Business View with login authentication for the AU region; only the URL and
    /// the password vary.
    /// </summary>
    private ISettings Connection(IContext context, string service_url, string password = "pw-1") =>
        Settings.Of(_connector.Instance.SettingDefinitions, context, ("ServiceUrl", service_url), ("ConnectionType", "Business View"),
            ("CompanyRegion", "AU"), ("AuthenticationType", "Login"), ("UserId", "ap-clerk"), ("Password", password));

    /// <summary>The invoice's field set as the host maps it: header fields, two document lines made from the DocumentLine template, the other sets ignored.</summary>
    private static IFieldSet Invoice(string supplier)
    {
        (string, string)[] header =
        [
            ("Title", "Invoice HT-4471"), ("DocumentReference1", "HT-4471"), ("DocumentDate1", "2026-11-30"), ("DocumentType", "APINV"),
            ("ExternalDocumentTypeCode", "APINV"), ("SupplierAccountNumber", supplier),
        ];
        // Each header name gets its own definition, and the field values are paired with these
        // definitions by index.
        var header_definitions = header.Select(f => Contracts.FieldDefinition(f.Item1)).ToList();
        // This order is the column order of every line: Line pairs each value with the definition
        // at the same position, so line value arrays must follow it.
        var line_names = new[] { "LedgerCode", "AccountNumberInternal", "Amount1", "DocumentLineNarration1", "VatRateCode" };
        var line_template = new HostContracts.FieldSetDefinition
        {
            Name = "DocumentLine", ObjectType = HostContracts.FieldDefinitionObjectTypes.FieldSet, IsUserCustom = false, TemplateName = "DocumentLine",
            Fields = line_names.Select(f => Contracts.FieldDefinition(f)).ToList(), FieldSets = [], AllowArbitraryFieldNameEntry = false,
            AvailableFieldTypes = ["String"], ValueRequired = default, ValueRequiredDefault = default,
            Templates = new HostContracts.FieldTemplates { Fields = [], FieldSets = [] },
        };
        // Set indexes into this array, so index 0 is DocumentLines and indexes 1 to 3 are the sets
        // sent as ignored with no rows.
        var sets = new[] { "DocumentLines", "OrderMatches", "RecurringDocuments", "Batch" }.Select(name => Contracts.FieldSetDefinition(name, [])).ToArray();
        var root = Contracts.FieldSetDefinition("Invoice", header_definitions, sets);
        HostContracts.FieldSet Line(string name, string[] values) => new()
        {
            Name = name, IsIgnored = false, Definition = line_template, FieldSets = [],
            Fields = values.Select((value, i) => Contracts.Field(line_template.Fields[i], value)).ToList(),
        };
        // Builds child set number index with its definition taken from sets, so the index and the
        // name always agree.
        HostContracts.FieldSet Set(int index, bool ignored, params HostContracts.FieldSet[] rows) =>
            new() { Name = sets[index].Name, IsIgnored = ignored, Definition = sets[index], Fields = [], FieldSets = rows.ToList() };
        // The raw contract set goes through FieldSetMapper.Map, and the mapped set is what the
        // connector reads.
        return FieldSetMapper.Map(new HostContracts.FieldSet
        {
            Name = "Invoice", IsIgnored = false, Definition = root,
            Fields = header.Select((f, i) => Contracts.Field(header_definitions[i], f.Item2)).ToList(),
            FieldSets =
            [
                Set(0, false, Line("Line[1]", ["CAUGL", "4000-100", "120.00", "Pine framing 90x45", "GST"]), Line("Line[2]", ["CAUGL", "4100-100", "30.00", "Delivery", "GST"])),
                Set(1, true), Set(2, true), Set(3, true),
            ],
        });
    }

    private async Task<(ActionResult Result, DocumentReferences References)> Upload(ApplicationContext context, ISettings connection, IFieldSet invoice)
    {
        var upload = _connector.Action<IAsyncUploadDocument>("UploadInvoice");
        var document = Path.Combine(_folder, "HT-4471.pdf");
        // The attachment the test later decodes from base64 is exactly this text.
        File.WriteAllText(document, "%PDF-1.4 invoice HT-4471");
        // This starts empty; the connector adds what it records, such as the TransactionId checked
        // in the first test.
        var references = new DocumentReferences();
        var result = await upload.UploadDocumentAsync(context, connection, Settings.Of(upload.SettingDefinitions, context, ("SourceIdentifier", "SCAN01")),
            invoice, document, "", references, null!, CancellationToken.None);
        return (result, references);
    }

    [Fact]
    public async Task Invoice_is_imported_with_its_lines_and_the_supplier_is_validated()
    {
        var context = new ApplicationContext();
        var connection = Connection(context, _server.BaseUrl);

        // The supplier validation searches the chart accounts for the ABN: one held, one not.
        var validation = _connector.Action<IValidation>("ValidateSupplier");
        // Success only says the validation ran. Whether the number is held comes back in the out
        // flag, so both the known and the unknown number return Success.
        Assert.Equal(ActionResult.Success, validation.ValidateValues(context, connection,
            Settings.Of(validation.SettingDefinitions, context, ("BusinessRegistrationNumber", "51824753556")), [], new List<string>(), out bool held));
        Assert.True(held, string.Join("; ", context.UserErrors));
        Assert.Equal(ActionResult.Success, validation.ValidateValues(context, connection,
            Settings.Of(validation.SettingDefinitions, context, ("BusinessRegistrationNumber", "99999999999")), [], new List<string>(), out bool unknown));
        Assert.False(unknown);

        var (result, references) = await Upload(context, connection, Invoice("HARB01"));

        Assert.True(result == ActionResult.Success, string.Join("; ", context.UserErrors));
        // The server is new for each test, so this one upload is the only document it holds.
        var imported = Assert.Single(_server.Documents);
        // Header fields arrive camel-cased at the top of the stored document, while the supplier
        // account goes under properties.
        Assert.Equal(("SCAN01", "Invoice HT-4471", "HT-4471", "2026-11-30", "HARB01"),
            (imported.SourceIdentifier, (string?)imported.Document["title"], (string?)imported.Document["documentReference1"],
             (string?)imported.Document["documentDate1"], (string?)imported.Document["properties"]!["SupplierAccountNumber"]));
        // Lines are numbered from 1 in sending order, and the text amounts 120.00 and 30.00 arrive
        // as numbers.
        Assert.Equal([(1, "4000-100", 120m, "Pine framing 90x45"), (2, "4100-100", 30m, "Delivery")],
            imported.Document["documentLines"]!.AsArray().Select(line => ((int)line!["lineSequenceNumber"]!, (string?)line["accountNumberInternal"], (decimal)line["amount1"]!, (string?)line["documentLineNarration1"])));
        // The PDF goes as a single attachment, with its name and extension split apart and its
        // content base64 encoded.
        var attachment = Assert.Single(imported.Document["encodedAttachmentItems"]!.AsArray())!;
        Assert.Equal(("HT-4471", "pdf", "%PDF-1.4 invoice HT-4471"),
            ((string?)attachment["fileName"], (string?)attachment["fileExtension"], System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)attachment["attachmentData"]!))));
        // The reference is the server's transaction id with an AP- prefix.
        Assert.Equal($"AP-{imported.TransactionId}", references["TransactionId"].InternalValue);
    }

    [Fact]
    public void Supplier_validation_searches_by_the_second_business_registration_number()
    {
        // This supplier's first number is in another format, so a match can only come from
        // BusinessRegisterNumber2.
        _server.Add("suppliers", new JsonObject
        {
            ["AccountNumberInternal"] = "KAUR03", ["Description"] = "Kauri Joinery", ["BusinessRegisterNumber"] = "123-456-789",
            ["BusinessRegisterNumber2"] = "9429041234567", ["ChartType"] = "AP", ["ChartName"] = "CAUAP", ["Status"] = "A",
        });
        var context = new ApplicationContext();
        var connection = Connection(context, _server.BaseUrl);
        var validation = _connector.Action<IValidation>("ValidateSupplier");

        Assert.Equal(ActionResult.Success, validation.ValidateValues(context, connection,
            Settings.Of(validation.SettingDefinitions, context, ("BusinessRegistrationNumber2", "9429041234567")), [], new List<string>(), out bool held));
        Assert.True(held, string.Join("; ", context.UserErrors));
        Assert.Equal(ActionResult.Success, validation.ValidateValues(context, connection,
            Settings.Of(validation.SettingDefinitions, context, ("BusinessRegistrationNumber2", "9429000000000")), [], new List<string>(), out bool unknown));
        Assert.False(unknown);
    }

    [Fact]
    public async Task Line_amounts_keep_their_value_on_a_host_whose_decimal_separator_is_a_comma()
    {
        var culture = CultureInfo.CurrentCulture;
        // Under de-DE the period is a group separator, so a culture-dependent parse of 120.00
        // could yield 12000. The finally block restores the previous culture for later tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var context = new ApplicationContext();
            var (result, _) = await Upload(context, Connection(context, _server.BaseUrl), Invoice("HARB01"));

            Assert.True(result == ActionResult.Success, string.Join("; ", context.UserErrors));
            Assert.Equal([120m, 30m], Assert.Single(_server.Documents).Document["documentLines"]!.AsArray().Select(line => (decimal)line!["amount1"]!));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public async Task Unknown_supplier_and_wrong_settings_get_the_connectors_own_errors()
    {
        // The service refuses an invoice for a supplier it does not hold: its message reaches the user.
        var context = new ApplicationContext();
        // NOPE99 is not among the server's suppliers.
        var (refused, _) = await Upload(context, Connection(context, _server.BaseUrl), Invoice("NOPE99"));
        Assert.Equal(ActionResult.Error, refused);
        // The server's refusal text is the only user error, and it is passed on unchanged.
        Assert.Equal(["Supplier account 'NOPE99' does not exist"], context.UserErrors);

        // No service URL: the connector's own setting check, before any call.
        var blank = new ApplicationContext();
        Assert.Equal(ActionResult.Error, (await Upload(blank, Connection(blank, ""), Invoice("HARB01"))).Result);
        Assert.Contains("A valid Service URL is required.", Assert.Single(blank.UserErrors));

        // A wrong password: the connection test reports the service's refusal.
        var (connected, message) = await ((IConnectionTestFeature)_connector.Instance).TestConnection(blank, Connection(blank, _server.BaseUrl, "wrong"), CancellationToken.None);
        Assert.False(connected);
        // The message carries the HTTP status of the refusal.
        Assert.Contains("401", message);
        // None of the three attempts stored a document.
        Assert.Empty(_server.Documents);
    }
}
