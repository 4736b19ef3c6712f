/*
 * Runs the connector's client actions against a local test server started with a username,
 * password, client id and client secret. InitializeAsync seeds two creditor category sites and
 * three name-register entries. Connection builds the connection settings every action uses and
 * differs only in the client secret, and UploadAsync posts one held invoice with the file
 * attached. Each test builds its ApplicationContext from a new scope of the connector's services,
 * so the actions resolve the OAuth services that OAuth2Services.Add registered.
 */
using System.Text.Json.Nodes;
using Connectors.Tests.ConnectorHost;
using Connectors.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Stubs.IxlevanAuthorityService;

namespace Connectors.LineOfBusiness.Tests.IxlevanAuthorityAltitude;

/// <summary>The Ixlevan Authority Altitude connector, loaded through its manifest and signing in with the OAuth password
/// grant, posting a held invoice with its document to the stand-in, and looking up names in the name register.</summary>
public sealed class IxlevanAuthorityAltitudeTests : IAsyncLifetime, IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("altitude").FullName;
    /// <summary>
    /// OAuth2Services.Add is passed at construction, so the connector's services include the OAuth
    /// handling the tests resolve through per-test scopes.
    /// </summary>
    private readonly ManifestConnector _connector = new(Type.GetType("PriraTor.Connectors.AuthorityAltitude.Client.Connector, PriraTor.Connectors.AuthorityAltitude", throwOnError: true)!, "Ixlevan.Authority.Altitude", OAuth2Services.Add);
    private IxlevanAuthorityServer _server = null!;

    public async Task InitializeAsync()
    {
        // Connection passes these same values, so sign-in succeeds unless a test hands it a
        // different client secret.
        _server = await IxlevanAuthorityServer.StartAsync("apclerk", "s3cret", "prirator", "client-secret");
        // Creditors 501 and 503 exist in category 1 and 502 does not, which is what the
        // refused-invoice test relies on. 503's name holds an apostrophe for the validation test.
        _server.Add("creditorcategorysites", new JsonObject { ["creditorId"] = 501, ["categoryCode"] = 1, ["siteNumber"] = 1, ["creditorName"] = "Harbour Plumbing" });
        _server.Add("creditorcategorysites", new JsonObject { ["creditorId"] = 503, ["categoryCode"] = 1, ["siteNumber"] = 1, ["creditorName"] = "O'Brien Electrical" });
        // Under this endpoint path, "Smith" and "Smithers" both start with "Smith" and "Jones"
        // does not, which the lookup's filter depends on.
        const string NAMES = "api/v2/nameregister/names/search";
        _server.Add(NAMES, new JsonObject { ["id"] = 7001, ["familyName"] = "Smith", ["givenName1"] = "Ann", ["fullName"] = new JsonObject { ["name"] = "Ann Smith" } });
        _server.Add(NAMES, new JsonObject { ["id"] = 7002, ["familyName"] = "Jones", ["givenName1"] = "Bob", ["fullName"] = new JsonObject { ["name"] = "Bob Jones" } });
        _server.Add(NAMES, new JsonObject { ["id"] = 7003, ["familyName"] = "Smithers", ["givenName1"] = "Cal", ["fullName"] = new JsonObject { ["name"] = "Cal Smithers" } });
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Only the client secret varies; username, password and client id always match the server's.
    /// </summary>
    private ISettings Connection(IContext context, string client_secret) => Settings.Of(_connector.Instance.SettingDefinitions, context,
        ("ApiBaseUrl", _server.BaseUrl + "/"), ("ClientId", "prirator"), ("ClientSecret", client_secret), ("Username", "apclerk"), ("Password", "s3cret"));

    /// <summary>
    /// The creditor defaults to "501", a seeded site in category 1. "Attach Document" "Yes" sends
    /// the file along, and the memo fields are left empty.
    /// </summary>
    private async Task<ActionResult> UploadAsync(ApplicationContext context, string client_secret, string document, DocumentReferences references, string creditor = "501")
    {
        var upload = _connector.Action<IAsyncUploadDocument>("PurchaseInvoice");
        var fields = FieldSetMapper.Map(Contracts.FieldSet(("Invoice Type", "Held Invoice without PO"), ("Creditor", creditor), ("Category Code", "1"),
            ("Invoice Number", "ALT-9"), ("Invoice Date", "2026-12-01"), ("Invoice Value", "55.00"), ("GST Value", "5.00"), ("Invoice Description", "Street lights"),
            ("Attach Document", "Yes"), ("Attachment Description", "Scan"), ("Memo Type", ""), ("Memo Text", "")));
        return await upload.UploadDocumentAsync(context, Connection(context, client_secret), Settings.Of(upload.SettingDefinitions, context), fields, document, string.Empty,
            references, NullDocumentInfo.Instance, CancellationToken.None);
    }

    [Fact]
    public async Task Upload_posts_the_held_invoice_with_its_document_and_the_module_lookup_answers_the_matching_names()
    {
        // A new service scope per test keeps what one test resolves apart from the others.
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var document = Path.Combine(_folder, "invoice.pdf");
        File.WriteAllText(document, "%PDF-1.4 altitude");
        var references = new DocumentReferences();

        var uploaded = await UploadAsync(context, "client-secret", document, references);

        Assert.True(uploaded == ActionResult.Success, string.Join("; ", context.UserErrors) + context.Log);
        var invoice = Assert.Single(_server.HeldInvoices);
        // The server recorded the invoice under the kind "noorder", with the creditor id as a
        // number and the invoice number as invoiceReference.
        Assert.Equal(("noorder", 501, "ALT-9"), (invoice.Kind, (int?)invoice.Data["creditorId"], (string?)invoice.Data["invoiceReference"]));
        var attachment = Assert.Single(invoice.Attachments);
        Assert.Equal(("invoice.pdf", "%PDF-1.4 altitude"), (attachment.FileName, System.Text.Encoding.UTF8.GetString(attachment.Content)));
        // The RecordId reference carries the id the server gave the held invoice.
        Assert.Contains(references, reference => reference.Name == "RecordId" && reference.InternalValue == invoice.Id.ToString());
        // The first request the server saw went to the token endpoint: sign-in comes before any
        // API call.
        Assert.Equal("/idsrv/core/connect/token", _server.Requests[0]);

        var lookup = _connector.Action<IAsyncKfiBrowse>("LookupModuleEntityData");
        var display = new List<string>();
        // Trace: the filter keeps 7001 (Smith) and 7003 (Smithers), "id desc" puts 7003 first, and
        // Limit 5 removes nothing. ResultFormat fills {id} and the JSON path $.fullName.name,
        // giving "7003: Cal Smithers".
        var found = await lookup.ShowBrowseDialogAsync(context, Connection(context, "client-secret"), Settings.Of(lookup.SettingDefinitions, context,
                ("Endpoint", "api/v2/nameregister/names/search"), ("Filter", "startswith(familyName, 'Smith')"), ("OrderBy", "id desc"), ("Limit", "5"), ("ResultFormat", "{id}: {$.fullName.name}")),
            display, [], CancellationToken.None);

        Assert.True(found == ActionResult.Success, string.Join("; ", context.UserErrors));
        // The display list is filled in place and compared as a whole, order included.
        Assert.Equal(["7003: Cal Smithers", "7001: Ann Smith"], display);
    }

    [Fact]
    public async Task A_wrong_client_secret_is_refused_by_the_token_endpoint_and_the_upload_fails_unauthorised()
    {
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var document = Path.Combine(_folder, "invoice.pdf");
        File.WriteAllText(document, "%PDF-1.4 altitude");

        var result = await UploadAsync(context, "wrong", document, new DocumentReferences());

        // The refused token leaves the request unauthorised: the API answers 401 (also to the one retry with a renewed token).
        Assert.Equal(ActionResult.Error, result);
        // Exactly one user error, starting with the action name and the unexpected 401 status.
        Assert.StartsWith("UploadDocumentAsync Ex: The HTTP status code of the response was not expected (401).", Assert.Single(context.UserErrors));
        Assert.Empty(_server.HeldInvoices);
        // The token endpoint is hit exactly twice: the first sign-in and the renewal before the
        // single retry.
        Assert.Equal(2, _server.Requests.Count(request => request == "/idsrv/core/connect/token"));
    }

    [Fact]
    public async Task A_held_invoice_the_service_refuses_is_reported_as_not_posted()
    {
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var document = Path.Combine(_folder, "invoice.pdf");
        File.WriteAllText(document, "%PDF-1.4 altitude");

        // Creditor 502 was never seeded, so the server refuses the posting.
        var result = await UploadAsync(context, "client-secret", document, new DocumentReferences(), creditor: "502");

        Assert.Equal(ActionResult.Error, result);
        // The whole message is compared, so its wording is part of what this test checks.
        Assert.Equal("Post invoice failed - Creditor 502 has no category 1", Assert.Single(context.UserErrors));
        Assert.Empty(_server.HeldInvoices);
    }

    [Fact]
    public void A_captured_creditor_name_with_a_quote_is_validated_as_the_literal_it_is()
    {
        // The captured value F1 holds an apostrophe and is passed as the context's second
        // argument, where the query template below reads it.
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider, new Dictionary<string, string> { ["F1"] = "O'Brien Electrical" });
        var validation = _connector.Action<IValidation>("ValidateCreditor");

        // The template puts <<F1>> between single quotes. is_valid comes back true only if the
        // whole name, apostrophe included, compared equal to seeded site 503's name.
        var result = validation.ValidateValues(context, Connection(context, "client-secret"),
            Settings.Of(validation.SettingDefinitions, context, ("LookupQuery", "creditorName eq '<<F1>>'")), ["O'Brien Electrical"], [], out var is_valid);

        Assert.True(result == ActionResult.Success, string.Join("; ", context.UserErrors));
        Assert.True(is_valid);
    }
}
