/*
 * Drives the connector's client and service halves against a local test server. InitializeAsync
 * starts the server with an API key and the session token, seeds two open matters of one firm, and
 * appends a named API domain pointing at the server to the static ApiDomains.All list;
 * DisposeAsync takes that entry out again before stopping the server. The upload test signs the
 * client connector in with the token and then inspects what the server stored. The searches and
 * lookups go through the service connector created with the test instance, passing connection
 * settings that name the added domain.
 */
using System.Text;
using Connectors.Tests.ConnectorHost;
using Connectors.Tests.Shared;
using Microsoft.IdentityModel.Tokens;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Leap.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Stubs.LeapService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.LineOfBusiness.Tests.Leap;

/// <summary>
/// The LEAP connector, loaded through its manifest. Its API hosts are a fixed list of the vendor's regional domains,
/// chosen by name: the test adds a domain of its own to that list (ApiDomains.All) that points at the stand-in on
/// 127.0.0.1, and the host's OAuth2 handler factory holds the signed-in user's token (the sign-in endpoints are fixed
/// too). The document-type lookup needs no connection; a wrong domain or a missing sign-in stop before any request.
/// </summary>
public sealed class LeapTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// One name serves as the key for adding the domain, for removing it, and as the domain setting
    /// of each call. The client upload passes it under "ApiDomains" and the service calls under
    /// "ApiDomain", so every use must spell it the same.
    /// </summary>
    private const string DOMAIN = "Local test";
    /// <summary>
    /// The same key is handed to the server at start and to the added domain entry, so the
    /// connector presents the key the server was started with.
    /// </summary>
    private const string API_KEY = "test-api-key";
    /// <summary>
    /// Fixed rather than random so the token's firm claim, the seeded matters' firm and the
    /// assertions all name one value.
    /// </summary>
    private static readonly Guid Firm = Guid.Parse("00000000-0000-0000-0000-00000000f001");
    /// <summary>
    /// Id of the seeded matter that the upload files into and that every matter search is expected
    /// to return.
    /// </summary>
    private static readonly Guid Lease = Guid.Parse("00000000-0000-0000-0000-000000000146");

    // The session's access token: a JSON web token whose claims name the firm, staff member and user.
    private static readonly string Token = "e30." + Base64UrlEncoder.Encode($$"""{"firmId":"{{Firm}}","staffId":"{{Guid.NewGuid()}}","userId":"{{Guid.NewGuid()}}"}""") + ".";

    /// <summary>
    /// Each test instance gets its own temporary directory; Dispose deletes it recursively,
    /// together with the files the tests write into it.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("leap").FullName;
    /// <summary>
    /// throwOnError makes an unloadable connector type fail the test class's construction instead
    /// of passing null into ServiceConnector.
    /// </summary>
    private readonly ServiceConnector _service = new(Type.GetType("PriraTor.Connectors.Leap.Service.Connector, PriraTor.Connectors.Leap", throwOnError: true)!, "Leap");
    /// <summary>
    /// Assigned in InitializeAsync; null! only quiets the nullable warning until then.
    /// </summary>
    private LeapServer _server = null!;

    public async Task InitializeAsync()
    {
        // The server gets the key and token the connector will present, so requests carrying them
        // line up with what it was started with.
        _server = await LeapServer.StartAsync(API_KEY, Token);
        // Both matters belong to Firm but differ in file number, client, description and type, so
        // a search has to filter rather than return everything.
        _server.Add(new LeapServer.Matter(Lease, Firm, "LP-2026-146", "Harbour Pty", "Harbour View lease", "Leasing", "Open", "NSW"));
        _server.Add(new LeapServer.Matter(Guid.NewGuid(), Firm, "LP-2026-147", "Hill Family Trust", "Hillside sale", "Conveyancing", "Open", "NSW"));
        // The base address gets a trailing slash so relative API paths resolve beneath it rather
        // than replacing its last segment. ApiDomains.All is static, so this entry persists across
        // tests unless DisposeAsync removes it.
        ApiDomains.All.Add(new ApiDomain { Name = DOMAIN, BaseAddress = new Uri(_server.BaseUrl + "/"), ClientId = "test-client", ClientSecret = "test-secret", ApiKey = API_KEY });
    }

    public async Task DisposeAsync()
    {
        // Removes the entry this test added, found by its name, so the next test instance can add
        // its own without a duplicate name in the shared list.
        ApiDomains.All.Remove(ApiDomains.GetByName(DOMAIN));
        await _server.DisposeAsync();
    }

    public void Dispose()
    {
        // Releases the service connector before its temporary folder is deleted.
        _service.Dispose();
        Directory.Delete(_folder, true);
    }

    [Fact]
    public async Task Upload_files_the_document_into_a_new_folder_of_its_matter_and_the_matter_search_finds_the_matter()
    {
        // OAuth2Services.SignedIn(Token) primes the host's OAuth2 handler with the token, so the
        // upload runs without any sign-in.
        using var connector = new ManifestConnector(Type.GetType("PriraTor.Connectors.Leap.Client.Connector, PriraTor.Connectors.Leap", throwOnError: true)!, "Leap",
            OAuth2Services.SignedIn(Token));
        // The context is built over the connector's services, which is how the upload reaches the
        // signed-in OAuth2 handler.
        var context = new ApplicationContext(connector.Services);
        var document = Path.Combine(_folder, "lease.pdf");
        // The content is plain text, so the test can compare it after a UTF-8 round trip through
        // the server.
        File.WriteAllText(document, "%PDF-1.4 lease");
        // Collects the references the connector reports back after the upload, checked below for
        // DOCID.
        var references = new DocumentReferences();
        var upload = connector.Action<IAsyncUploadDocument>("DocumentUpload");
        // No field gives a file type, so the stored fileType "pdf" must come from the file itself,
        // and "Email" is expected to reach the server as "email". An empty Folder Id with a Folder
        // Name, together with CreateMissingFolders below, asks for a new folder named "Leases".
        var fields = FieldSetMapper.Map(Contracts.FieldSet(("Staff Initials", "AB"), ("Matter Id", Lease.ToString()), ("Doc Name", "Signed lease"), ("DocType Id", "Email"),
            ("Delete Code", "0"), ("Created Date", ""), ("Folder Id", ""), ("Folder Name", "Leases")));

        // The connection setting picks the test domain by name; "CreateMissingFolders" set to
        // "true" is what lets the connector create the "Leases" folder.
        var uploaded = await upload.UploadDocumentAsync(context, Settings.Of(connector.Instance.SettingDefinitions, context, ("ApiDomains", DOMAIN)),
            Settings.Of(upload.SettingDefinitions, context, ("CreateMissingFolders", "true")), fields, document, string.Empty, references, NullDocumentInfo.Instance, CancellationToken.None);

        // On failure the message joins the user errors and appends the context log, so the cause
        // is visible in the test output.
        Assert.True(uploaded == ActionResult.Success, string.Join("; ", context.UserErrors) + context.Log);
        var stored = Assert.Single(_server.Documents);
        Assert.Equal(("lease.pdf", "%PDF-1.4 lease"), (stored.FileName, Encoding.UTF8.GetString(stored.Content)));
        // Each field of the upload is checked against the JSON the server recorded, including the
        // lower-cased document type.
        Assert.Equal((Lease.ToString(), "Signed lease", "AB", "pdf", "email"), ((string?)stored.Document["matterId"], (string?)stored.Document["docName"],
            (string?)stored.Document["staffInitials"], (string?)stored.Document["fileType"], (string?)stored.Document["docTypeId"]));
        // The DOCID reference must carry the server's id for the stored document, the link back to
        // the uploaded file.
        Assert.Contains(references, reference => reference.Name == "DOCID" && reference.InternalValue == stored.DocumentId.ToString());
        // Exactly one folder exists for the matter, and it holds only the uploaded document.
        var folder = Assert.Single(_server.FoldersOf(Lease));
        Assert.Equal(("Leases", stored.DocumentId.ToString()), (folder.FolderName, Assert.Single(folder.Documents)));

        // The matter search runs through the service connector, as the routing server runs it (the client-side search
        // shows a window); the session's firm is read from the token's claims.
        var search = _service.Action<ISearch>("SearchMatters");
        // "2026-146" is part of LP-2026-146 only; the other matter's number ends in 147, so it
        // must not match.
        var query = new SearchQuery("Matters", LogicalOperators.And, [new SearchFilter("FileNumber", FilterOperators.Contains, "2026-146")]);
        // The token goes in as the client's OAuth access token, and the connection settings name
        // the test domain.
        var found = await search.SearchNodesAsync(_service.Context, _service.ConnectionSettings(("ApiDomain", DOMAIN)),
            new ClientAuthorisation { OAuth = new OAuth2ClientAuthorisation { AccessToken = Token } }, _service.ActionSettings(search), query, string.Empty, CancellationToken.None);

        // Errors may be null, so it falls back to an empty list to keep the message buildable.
        Assert.True(found.Status == StatusCodes.Success, string.Join("; ", found.Errors ?? []));
        var matter = Assert.Single(found.Nodes!.Cast<SearchNode>());
        // The node's id is the matter id, and its Number and Description properties carry the
        // seeded file number and description.
        Assert.Equal((Lease.ToString(), "LP-2026-146", "Harbour View lease"), (matter.Id, matter.Properties["Number"], matter.Properties["Description"]));
    }

    [Fact]
    public async Task Matter_search_with_or_finds_only_the_matters_that_match_a_filter()
    {
        var search = _service.Action<ISearch>("SearchMatters");
        // Trace: "2026-146" matches only the Harbour View matter, and "lease" matches its
        // description "Harbour View lease" too; "Hillside sale" matches neither. With Or the one
        // matter matches twice but must come back once.
        var query = new SearchQuery("Matters", LogicalOperators.Or,
            [new SearchFilter("FileNumber", FilterOperators.Contains, "2026-146"), new SearchFilter("CustomDescription", FilterOperators.Contains, "lease")]);

        var found = await search.SearchNodesAsync(_service.Context, _service.ConnectionSettings(("ApiDomain", DOMAIN)),
            new ClientAuthorisation { OAuth = new OAuth2ClientAuthorisation { AccessToken = Token } }, _service.ActionSettings(search), query, string.Empty, CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join("; ", found.Errors ?? []));
        // The comparison is over the whole sequence, so a duplicate id or the second matter would
        // fail it.
        Assert.Equal([Lease.ToString()], found.Nodes!.Cast<SearchNode>().Select(matter => matter.Id));
    }

    [Fact]
    public async Task Matter_search_by_matter_id_finds_that_matter()
    {
        var search = _service.Action<ISearch>("SearchMatters");
        // Contains with the full id string must still find the matter, and only that one.
        var query = new SearchQuery("Matters", LogicalOperators.And, [new SearchFilter("MatterId", FilterOperators.Contains, Lease.ToString())]);

        var found = await search.SearchNodesAsync(_service.Context, _service.ConnectionSettings(("ApiDomain", DOMAIN)),
            new ClientAuthorisation { OAuth = new OAuth2ClientAuthorisation { AccessToken = Token } }, _service.ActionSettings(search), query, string.Empty, CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join("; ", found.Errors ?? []));
        Assert.Equal([Lease.ToString()], found.Nodes!.Cast<SearchNode>().Select(matter => matter.Id));
    }

    [Fact]
    public async Task Card_search_with_or_finds_only_the_cards_that_match_a_filter()
    {
        // Three cards are added for this test alone; Cy Brown matches neither filter below.
        var smith = new LeapServer.Card(Guid.NewGuid(), "Ann Smith", "ann@smith.example");
        var jones = new LeapServer.Card(Guid.NewGuid(), "Bob Jones", "bob@jones.example");
        _server.Add(smith);
        _server.Add(jones);
        _server.Add(new LeapServer.Card(Guid.NewGuid(), "Cy Brown", "cy@brown.example"));
        var search = _service.Action<ISearch>("SearchCards");
        // Although the operator is Equals, "Smith" is only part of "Ann Smith" and "bob@" only
        // part of Bob Jones's address; the expected result has both cards.
        var query = new SearchQuery("Cards", LogicalOperators.Or,
            [new SearchFilter("Fullname", FilterOperators.Equals, "Smith"), new SearchFilter("Emailaddress", FilterOperators.Equals, "bob@")]);

        var found = await search.SearchNodesAsync(_service.Context, _service.ConnectionSettings(("ApiDomain", DOMAIN)),
            new ClientAuthorisation { OAuth = new OAuth2ClientAuthorisation { AccessToken = Token } }, _service.ActionSettings(search), query, string.Empty, CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join("; ", found.Errors ?? []));
        // The order is checked too: Smith, then Jones, as they were added.
        Assert.Equal([smith.CardId.ToString(), jones.CardId.ToString()], found.Nodes!.Cast<SearchNode>().Select(card => card.Id));
    }

    [Fact]
    public async Task Document_type_lookup_answers_the_upload_models_document_types()
    {
        // Runs with empty connection settings and an empty authorisation, so the answer comes
        // without reaching the server.
        var lookup = _service.Action<ILookup>("LookupDocTypes");

        var found = await lookup.LookupValuesAsync(_service.Context, _service.ConnectionSettings(), new ClientAuthorisation(), _service.ActionSettings(lookup), CancellationToken.None);

        Assert.Equal(StatusCodes.Success, found.Status);
        // Exactly these two values, in this order.
        Assert.Equal(["_1", "Email"], found.Values!.Select(value => value.Value));
    }

    [Fact]
    public async Task Unknown_api_domain_and_missing_sign_in_are_the_connectors_own_errors()
    {
        // Built without any OAuth2 services, so nothing is signed in.
        using var connector = new ManifestConnector(Type.GetType("PriraTor.Connectors.Leap.Client.Connector, PriraTor.Connectors.Leap", throwOnError: true)!, "Leap");
        var context = new ApplicationContext();
        var upload = connector.Action<IAsyncUploadDocument>("DocumentUpload");

        // "Atlantis" is not among the domains. The fields are null! and the file does not exist,
        // so the call has to fail before it touches either.
        var uploaded = await upload.UploadDocumentAsync(context, Settings.Of(connector.Instance.SettingDefinitions, context, ("ApiDomains", "Atlantis")),
            Settings.Of(upload.SettingDefinitions, context), null!, "lease.pdf", string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);

        Assert.Equal(ActionResult.Error, uploaded);
        // Exactly one user error, and it names the exception type.
        Assert.Contains("InvalidOperationException", Assert.Single(context.UserErrors));

        // The service side asks for sign-in before it builds a client for a known domain.
        var lookup = _service.Action<ILookup>("LookupStaff");
        // A known domain name with an empty authorisation that has no OAuth part.
        var staff = await lookup.LookupValuesAsync(_service.Context, _service.ConnectionSettings(("ApiDomain", "Australia")), new ClientAuthorisation(), _service.ActionSettings(lookup), CancellationToken.None);

        Assert.Equal(StatusCodes.AuthRequired, staff.Status);
        // The error list is exactly this one message.
        Assert.Equal(["Client requires OAuth authorisation"], staff.Errors!);
    }
}
