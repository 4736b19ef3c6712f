/*
 * Runs the Purchases connector against a local test server started with only a username and
 * password and seeded with four creditor category sites and one memo type. Connection logs in with
 * AuthenticationType "Login" and a caller-chosen password. UploadAsync posts a held invoice for
 * creditor 501 with the file attached and a memo of type 4. The upload test then searches
 * creditors through a service connector, checking both the results and the filter text the server
 * received. Other tests cover a wrong password and a creditor name containing an apostrophe.
 */
using System.Text.Json.Nodes;
using Connectors.Tests.ConnectorHost;
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;
using Stubs.IxlevanAuthorityService;

namespace Connectors.LineOfBusiness.Tests.IxlevanAuthorityPurchases;

/// <summary>The Ixlevan Authority Purchases connector, loaded through its manifest, posting a held invoice with its
/// document and memo to the stand-in, and searching its creditors (service side).</summary>
public sealed class IxlevanAuthorityPurchasesTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// One name for both the client connector and the service connector built from its type in the
    /// upload test.
    /// </summary>
    private const string CONNECTOR = "Ixlevan.Authority.Purchases";
    private readonly string _folder = Directory.CreateTempSubdirectory("ixlevan").FullName;
    private readonly ManifestConnector _connector = new(Type.GetType("PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Connector, PriraTor.Connectors.IxlevanAuthority.Purchases", throwOnError: true)!, CONNECTOR);
    private IxlevanAuthorityServer _server = null!;

    public async Task InitializeAsync()
    {
        // Connection passes this username, so only the password argument decides whether login
        // succeeds.
        _server = await IxlevanAuthorityServer.StartAsync("apclerk", "s3cret");
        // "Harbour Plumbing" and "Harbour Lights" are both in category 1 but differ in site and
        // active flag; 502 and 504 are in category 2. 504's name holds an apostrophe for the
        // validation test.
        _server.Add("creditorcategorysites", new JsonObject { ["creditorId"] = 501, ["categoryCode"] = 1, ["siteNumber"] = 1, ["creditorName"] = "Harbour Plumbing", ["activeFlag"] = "Y" });
        _server.Add("creditorcategorysites", new JsonObject { ["creditorId"] = 502, ["categoryCode"] = 2, ["siteNumber"] = 1, ["creditorName"] = "Hillside Electrical", ["activeFlag"] = "Y" });
        _server.Add("creditorcategorysites", new JsonObject { ["creditorId"] = 503, ["categoryCode"] = 1, ["siteNumber"] = 2, ["creditorName"] = "Harbour Lights", ["activeFlag"] = "N" });
        _server.Add("creditorcategorysites", new JsonObject { ["creditorId"] = 504, ["categoryCode"] = 2, ["siteNumber"] = 1, ["creditorName"] = "O'Brien Electrical", ["activeFlag"] = "Y" });
        // Memo type 4, which UploadAsync names in its "Memo Type" field.
        _server.Add("memotypes", new JsonObject { ["type"] = 4, ["description"] = "Scanned" });
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Only the password varies; the other settings always match the server's.
    /// </summary>
    private ISettings Connection(ApplicationContext context, string password) => Settings.Of(_connector.Instance.SettingDefinitions, context,
        ("ApiBaseUrl", _server.BaseUrl + "/"), ("AuthenticationType", "Login"), ("Username", "apclerk"), ("Password", password));

    private async Task<ActionResult> UploadAsync(ApplicationContext context, string password, string document, DocumentReferences references)
    {
        var upload = _connector.Action<IAsyncUploadDocument>("PurchaseInvoice");
        // Creditor 501 in category 1 at site 1 matches the first seeded site. "Memo Type" 4 refers
        // to the seeded memo type, and "Attach Document" "Yes" sends the file.
        var fields = FieldSetMapper.Map(Contracts.FieldSet(("Invoice Type", "Held Invoice without PO"), ("Creditor", "501"), ("Category Code", "1"), ("Site Number", "1"),
            ("Invoice Number", "INV-77"), ("Invoice Date", "2026-11-30"), ("Invoice Value", "110.00"), ("GST Value", "10.00"), ("Invoice Description", "Leak repair"),
            ("Attach Document", "Yes"), ("Attachment Description", "Scanned invoice"), ("Memo Type", "4"), ("Memo Text", "Captured from the scan")));
        return await upload.UploadDocumentAsync(context, Connection(context, password), Settings.Of(upload.SettingDefinitions, context), fields, document, string.Empty,
            references, NullDocumentInfo.Instance, CancellationToken.None);
    }

    [Fact]
    public async Task Upload_posts_the_held_invoice_with_its_document_and_memo_and_the_creditor_search_answers_the_matching_sites()
    {
        var context = new ApplicationContext();
        var document = Path.Combine(_folder, "invoice.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice");
        var references = new DocumentReferences();

        var uploaded = await UploadAsync(context, "s3cret", document, references);

        Assert.True(uploaded == ActionResult.Success, string.Join("; ", context.UserErrors) + context.Log);
        var invoice = Assert.Single(_server.HeldInvoices);
        Assert.Equal("noorder", invoice.Kind);
        Assert.Equal(501, (int?)invoice.Data["creditorId"]);
        Assert.Equal("INV-77", (string?)invoice.Data["invoiceReference"]);
        // The "110.00" field arrives at the server as the number 110.
        Assert.Equal(110.0, (double?)invoice.Data["invoiceValue"]);
        var attachment = Assert.Single(invoice.Attachments);
        // The attachment's description comes from the "Attachment Description" field.
        Assert.Equal(("invoice.pdf", "Scanned invoice", "%PDF-1.4 invoice"), (attachment.FileName, attachment.Description, System.Text.Encoding.UTF8.GetString(attachment.Content)));
        // Exactly one memo, carrying the memo text field.
        Assert.Equal("Captured from the scan", (string?)Assert.Single(invoice.Memos)["text"]);
        // The RecordId reference carries the id the server gave the held invoice.
        Assert.Contains(references, reference => reference.Name == "RecordId" && reference.InternalValue == invoice.Id.ToString());

        // The creditor search runs through the service connector, as the routing server runs it.
        using var service = new ServiceConnector(_connector.Instance.GetType(), CONNECTOR);
        var search = service.Action<ISearch>("SearchCreditors");
        // Trace: "harbour" in lower case matches "Harbour Plumbing" and "Harbour Lights", and
        // category 1 excludes 502 and 504. Harbour Lights' inactive flag "N" does not exclude it.
        var query = new SearchQuery("Creditor", LogicalOperators.And, [new SearchFilter("CreditorName", FilterOperators.Contains, "harbour"), new SearchFilter("CategoryCode", FilterOperators.Equals, "1")]);

        var found = await search.SearchNodesAsync(service.Context, service.ConnectionSettings(("ApiBaseUrl", _server.BaseUrl + "/"), ("AuthenticationType", "Login"), ("Username", "apclerk"), ("Password", "s3cret")),
            null!, service.ActionSettings(search, ("MaxResults", "10")), query, string.Empty, CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join("; ", found.Errors ?? []));
        // Compared in order: Plumbing, then Lights, as seeded.
        Assert.Equal(["Harbour Plumbing", "Harbour Lights"], found.Nodes!.Select(node => ((SearchNode)node).Properties["CreditorName"]));
        // Requests are logged escaped, so they are unescaped before comparing. The null guard
        // precedes contains, the numeric CategoryCode is unquoted, and MaxResults becomes $top=10.
        Assert.Contains("/api/v1/accountspayable/ocr/creditorcategorysites?$filter=CreditorName ne null and contains(CreditorName, 'harbour') and CategoryCode eq 1&$top=10",
            _server.Requests.Select(Uri.UnescapeDataString));

        // A first filter left empty is skipped, and the next one starts the filter with no leading "and".
        query = new SearchQuery("Creditor", LogicalOperators.And, [new SearchFilter("CreditorName", FilterOperators.Contains, ""), new SearchFilter("CategoryCode", FilterOperators.Equals, "1")]);
        // Same settings and search as above; only the query differs.
        found = await search.SearchNodesAsync(service.Context, service.ConnectionSettings(("ApiBaseUrl", _server.BaseUrl + "/"), ("AuthenticationType", "Login"), ("Username", "apclerk"), ("Password", "s3cret")),
            null!, service.ActionSettings(search, ("MaxResults", "10")), query, string.Empty, CancellationToken.None);
        Assert.True(found.Status == StatusCodes.Success, string.Join("; ", found.Errors ?? []));
        // Only the CategoryCode clause remains, and the CreditorName null guard goes with the
        // skipped filter.
        Assert.Contains("/api/v1/accountspayable/ocr/creditorcategorysites?$filter=CategoryCode eq 1&$top=10", _server.Requests.Select(Uri.UnescapeDataString));
    }

    [Fact]
    public async Task A_wrong_password_is_the_connectors_own_login_error_and_posts_nothing()
    {
        var context = new ApplicationContext();
        var document = Path.Combine(_folder, "invoice.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice");

        var result = await UploadAsync(context, "wrong", document, new DocumentReferences());

        Assert.Equal(ActionResult.Error, result);
        // The message is compared whole: the action name and the login failure.
        Assert.Equal("UploadDocumentAsync Ex: Login failed.", Assert.Single(context.UserErrors));
        Assert.Empty(_server.HeldInvoices);
        // The request list is exactly the login, so nothing was posted after it failed.
        Assert.Equal(["/api/v1/login"], _server.Requests);
    }

    [Fact]
    public void A_captured_creditor_name_with_a_quote_is_validated_as_the_literal_it_is()
    {
        // The context has no service provider, only the captured value F1 with its apostrophe.
        var context = new ApplicationContext(null, new Dictionary<string, string> { ["F1"] = "O'Brien Electrical" });
        var validation = _connector.Action<IValidation>("ValidateCreditor");

        // The template puts <<F1>> between single quotes. is_valid comes back true only if the
        // whole name, apostrophe included, compared equal to seeded site 504's name.
        var result = validation.ValidateValues(context, Connection(context, "s3cret"),
            Settings.Of(validation.SettingDefinitions, context, ("LookupQuery", "creditorName eq '<<F1>>'")), ["O'Brien Electrical"], [], out var is_valid);

        Assert.True(result == ActionResult.Success, string.Join("; ", context.UserErrors));
        Assert.True(is_valid);
    }
}
