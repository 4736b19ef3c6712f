/*
 * Runs the connector, loaded by assembly-qualified type name through its manifest, against a local
 * server that each test gets fresh with one document type and two phone book entries. Fields maps
 * every built-in upload field, plus custom line fields, into one set. Uploads go through the
 * DocumentUpload client action, while supplier searches and the credential check go through a
 * ServiceConnector over the same connector type. The last two tests call SearchParsing directly
 * and apply its evaluator to phone book entries, with no server call.
 */
using Connectors.Tests.ConnectorHost;
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;
using Stubs.ZalsaRenAffinityService;
using ServiceActionResult = PriraTor.Connectors.Sdk.Service.ActionResult;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;
using HostContracts = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Finance.Tests.ZalsaRenAffinity;

/// <summary>The ZalsaRen Affinity connector, loaded through its manifest, uploading a supplier invoice to the stand-in and looking up the supplier in its phone book.</summary>
public sealed class ZalsaRenAffinityTests : IAsyncLifetime, IDisposable
{
    private const string CONNECTOR_ID = "ZalsaRen.Affinity";
    private readonly string _folder = Directory.CreateTempSubdirectory("affinity").FullName;
    /// <summary>
    /// With throwOnError, a missing type or assembly fails construction of the test class instead
    /// of giving a null type.
    /// </summary>
    private readonly ManifestConnector _connector = new(Type.GetType("PriraTor.Connectors.ZalsaRen.Affinity.Client.Connector, PriraTor.Connectors.ZalsaRen.Affinity", throwOnError: true)!, CONNECTOR_ID);
    private AffinityServer _server = null!;

    public async Task InitializeAsync()
    {
        // The username and password match Connection's defaults; the wrong-password check relies
        // on any other password being refused.
        _server = await AffinityServer.StartAsync("accounts", "s3cret-pw");
        _server.Add(new AffinityServer.DocumentType("INV", "Supplier invoice"));
        _server.Add(new AffinityServer.PhoneBookEntry(501, "HARB01", "Harbour Timber Ltd", "12 Wharf Rd", "Port Chalmers", "OTA", "9023"));
        _server.Add(new AffinityServer.PhoneBookEntry(502, "HILL02", "Hillside Stationery", "4 Hill St", "Dunedin", "OTA", "9016"));
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    private ISettings Connection(ApplicationContext context, string service_url, string password = "s3cret-pw") =>
        Settings.Of(_connector.Instance.SettingDefinitions, context, ("ServiceUrl", service_url), ("Username", "accounts"), ("Password", password));

    /// <summary>The upload's field set as the host maps it: every built-in field the connector defines, and the invoice lines as custom fields.</summary>
    private static IFieldSet Fields((string Name, string Value)[] builtin, (string Name, string Value)[] custom)
    {
        string[] names = ["Profile", "Document Name", "Matter Id", "PhoneBook", "Description", "Email Description", "Date Created", "Date Mailed",
            "Author", "Operator", "Show on Client Portal", "Sender", "Precedent Category", "Department", "Branch", "Folders"];
        // Each built-in name takes its value from builtin when given and an empty string
        // otherwise: a missing name yields the default tuple, whose null Value becomes "".
        var set = Contracts.FieldSet(names.Select(name => (name, builtin.FirstOrDefault(field => field.Name == name).Value ?? "")).ToArray());
        // Custom fields are built as their own set, then merged, definitions and values alike,
        // into one set that allows arbitrary field names.
        var custom_set = Contracts.FieldSet(true, custom);
        var definition = set.Definition;
        return FieldSetMapper.Map(new HostContracts.FieldSet
        {
            Name = set.Name, IsIgnored = false, FieldSets = [], Fields = [.. set.Fields, .. custom_set.Fields],
            Definition = new HostContracts.FieldSetDefinition
            {
                Name = definition.Name, ObjectType = definition.ObjectType, IsUserCustom = false, TemplateName = string.Empty,
                Fields = [.. definition.Fields, .. custom_set.Definition.Fields], FieldSets = [], AllowArbitraryFieldNameEntry = true,
                AvailableFieldTypes = definition.AvailableFieldTypes, ValueRequired = default, ValueRequiredDefault = default, Templates = definition.Templates
            }
        });
    }

    [Fact]
    public async Task Invoice_is_uploaded_with_its_lines_and_the_supplier_is_found_in_the_phone_book()
    {
        var context = new ApplicationContext();
        var invoice = Path.Combine(_folder, "inv-2041.txt");
        // Each invoice line is text;quantity;price, the same strings passed as the custom Line
        // fields.
        File.WriteAllText(invoice, "Invoice 2041\nPine framing 90x45;12;8.50\nDelivery;1;40.00\n");

        var upload = _connector.Action<IAsyncUploadDocument>("DocumentUpload");
        var result = await upload.UploadDocumentAsync(context, Connection(context, _server.BaseUrl + "/"), Settings.Of(upload.SettingDefinitions, context),
            Fields([("Profile", "7"), ("Document Name", "Invoice 2041"), ("PhoneBook", "HARBOUR TIMBER LTD"), ("Description", "Timber / delivery")],
                [("Line 1", "Pine framing 90x45;12;8.50"), ("Line 2", "Delivery;1;40.00")]),
            invoice, string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);

        // A successful upload reports Updated, and a failure shows both the user errors and the
        // log.
        Assert.True(result == ActionResult.Updated, string.Join("; ", context.UserErrors) + context.Log);
        var stored = Assert.Single(_server.Documents);
        // The file reaches the server byte for byte.
        Assert.Equal("Invoice 2041\nPine framing 90x45;12;8.50\nDelivery;1;40.00\n", System.Text.Encoding.UTF8.GetString(stored.Content));
        // The server's field names differ from the host's: Profile lands in NPROFILE, Document
        // Name plus the file's .txt extension in PATH, PhoneBook in SEARCH and Description in
        // DESCRIPTION.
        Assert.Equal(("7", "Invoice 2041.txt", "HARBOUR TIMBER LTD", "Timber / delivery"),
            (stored.Fields["NPROFILE"], stored.Fields["PATH"], stored.Fields["SEARCH"], stored.Fields["DESCRIPTION"]));
        // Custom fields keep their own names on the server.
        Assert.Equal(("Pine framing 90x45;12;8.50", "Delivery;1;40.00"), (stored.Fields["Line 1"], stored.Fields["Line 2"]));

        // The supplier lookup runs through the service connector, as the routing server runs its searches.
        using var service = new ServiceConnector(_connector.Instance.GetType(), CONNECTOR_ID);
        var search = service.Action<ISearch>("SearchPhoneBooks");
        // Of the two entries, only one full name contains Timber, so a single node comes back.
        var query = new SearchQuery("PhoneBooks", LogicalOperators.And, [new SearchFilter("FullName", FilterOperators.Contains, "Timber")]);
        var found = await search.SearchNodesAsync(service.Context, service.ConnectionSettings(("ServiceUrl", _server.BaseUrl + "/"), ("Username", "accounts"), ("Password", "s3cret-pw")),
            null!, service.ActionSettings(search, ("MaxResults", "10")), query, string.Empty, CancellationToken.None);

        Assert.Equal(StatusCodes.Success, found.Status);
        var supplier = (SearchNode)Assert.Single(found.Nodes!);
        // The node id is the phone book number, and the entry's code comes back as a Code
        // property.
        Assert.Equal(("501", "Harbour Timber Ltd", "HARB01"), (supplier.Id, supplier.Name, supplier.Properties["Code"]));
        // The filter travels in the search path as field and method parameters.
        Assert.Contains(_server.Requests, request => request.StartsWith("/TAffinity/SearchPhoneBook/") && request.Contains("FULLNAME=Timber") && request.Contains("SEARCHMETHOD=CONTAINS"));
    }

    [Fact]
    public async Task Wrong_settings_get_the_connectors_own_errors()
    {
        var context = new ApplicationContext();
        var invoice = Path.Combine(_folder, "inv-2042.txt");
        File.WriteAllText(invoice, "Invoice 2042");
        var upload = _connector.Action<IAsyncUploadDocument>("DocumentUpload");

        // "affinity" is not an absolute URL, so the upload fails and its one user error mentions
        // the URI.
        var result = await upload.UploadDocumentAsync(context, Connection(context, "affinity"), Settings.Of(upload.SettingDefinitions, context),
            Fields([("Document Name", "Invoice 2042")], []), invoice, string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);
        Assert.Equal(ActionResult.Error, result);
        Assert.Contains("URI", Assert.Single(context.UserErrors));

        // A wrong password is refused by the service: the connection check reports it cannot connect.
        using var service = new ServiceConnector(_connector.Instance.GetType(), CONNECTOR_ID);
        // CheckUserAuth is called on the service connector directly, and the refused password
        // gives ERROR_CANT_CONNECT.
        ServiceActionResult check = service.Instance.CheckUserAuth(service.Context,
            service.ConnectionSettings(("ServiceUrl", _server.BaseUrl + "/"), ("Username", "accounts"), ("Password", "wrong")), null!);
        Assert.Equal(StatusCodes.ERROR_CANT_CONNECT, check.Status);
        // Neither the bad URL nor the bad password stored a document.
        Assert.Empty(_server.Documents);
    }

    [Fact]
    public void A_search_expression_of_two_bracketed_terms_keeps_both_terms()
    {
        // Field and value are each in braces; two bracketed equality terms joined by or must keep
        // every entry that matches either term.
        var expression = SearchParsing.ParseSearchExpression("({Code} eq {HARB01}) or ({Code} eq {HILL02})");

        AffinityServer.PhoneBookEntry[] entries = [new(501, "HARB01", "Harbour Timber Ltd", "", "", "", ""), new(502, "HILL02", "Hillside Stationery", "", "", "", ""), new(503, "QUAY03", "Quay Supplies", "", "", "", "")];
        // QUAY03 matches neither term, so only the first two codes remain.
        Assert.Equal(["HARB01", "HILL02"], entries.Where(entry => expression!.Evaluator(entry)).Select(entry => entry.Code));
    }

    [Fact]
    public void A_not_equals_term_on_a_text_field_leaves_out_the_equal_entries()
    {
        // neq compares the text Code and keeps every entry whose code differs.
        var expression = SearchParsing.ParseSearchExpression("{Code} neq {HARB01}");

        AffinityServer.PhoneBookEntry[] entries = [new(501, "HARB01", "Harbour Timber Ltd", "", "", "", ""), new(502, "HILL02", "Hillside Stationery", "", "", "", "")];
        Assert.Equal(["HILL02"], entries.Where(entry => expression!.Evaluator(entry)).Select(entry => entry.Code));
    }
}
