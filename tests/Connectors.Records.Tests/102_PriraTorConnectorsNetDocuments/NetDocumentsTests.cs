/*
 * Runs the NetDocuments connector's upload and browse actions, plus its search-expression parser,
 * against an in-process NetDocumentsServer that accepts a single access token. Each async test
 * seeds a cabinet with two profile attributes and a folder, then calls Upload. The test reads the
 * server's Documents list and the filled DocumentReferences to see what was stored. The browse
 * tests pass node ids returned by one listing into the next call. Authorisation is passed
 * separately from the connection settings: SignedIn builds an OAuth2 ClientAuthorisation, while an
 * empty authorisation or a different token is used to reach the failure statuses.
 */
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Stubs.NetDocumentsService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.NetDocuments;

/// <summary>
/// The NetDocuments connector's service side (102, with its API client 186), loaded through its manifest: a document
/// uploaded into a cabinet's folder with its profile values is stored by the stand-in API (stubs/NetDocumentsService)
/// and found again by a browse from the cabinets down to the folder.
/// </summary>
public sealed class NetDocumentsTests : IAsyncLifetime, IDisposable
{
    private const string CONNECTOR_ID = "NetDocuments";
    /// <summary>
    /// The server is started with this token and SignedIn sends it by default, so any other value,
    /// such as "expired", is refused.
    /// </summary>
    private const string TOKEN = "token-7f3a";
    private readonly string _folder = Directory.CreateTempSubdirectory("netdocuments").FullName;
    private readonly ServiceConnector _connector = new(typeof(PriraTor.Connectors.NetDocuments.Service.Connector), CONNECTOR_ID);
    private NetDocumentsServer _server = null!;

    /// <summary>
    /// The server starts per test instance, so the cabinets, folders and documents of one test
    /// never reach another.
    /// </summary>
    public async Task InitializeAsync() => _server = await NetDocumentsServer.StartAsync(TOKEN);

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// ServiceUrl is a parameter so that one test can pass a value that is not an absolute URL.
    /// </summary>
    private PriraTor.Connectors.Sdk.Service.ISettings Connection(string service_url) =>
        _connector.ConnectionSettings(("ServiceUrl", service_url), ("ClientId", "prirator"), ("ClientSecret", "s3cret"));

    // The user's sign-in, as the routing server hands it on (authorization code grant).
    private static ClientAuthorisation SignedIn(string token = TOKEN) =>
        new() { Type = InteractiveAuthorisationTypes.OAuth2, OAuth = new OAuth2ClientAuthorisation { AccessToken = token, ExpiresAt = DateTime.UtcNow.AddHours(1) } };

    /// <summary>
    /// An empty folder_name is taken to mean no sub folder; any other value names a sub folder
    /// under parent_container that must already exist.
    /// </summary>
    private async Task<PriraTor.Connectors.Sdk.Service.ActionResult> Upload(PriraTor.Connectors.Sdk.Service.ISettings connection, ClientAuthorisation authorisation,
        string parent_container, DocumentReferences references, string folder_name = "")
    {
        var document = Path.Combine(_folder, "engagement-letter.pdf");
        File.WriteAllText(document, "%PDF-1.4 engagement letter");
        var upload = _connector.Action<IUpload>("DocumentUpload");
        // Every built-in field the connector defines, as the host sends them, and the cabinet's profile attributes in the
        // Profile field set.
        (string, string)[] builtin = [("Upload Mode", "CreateNew"), ("Acl", ""), ("Acl Status", ""), ("Add to Recent", ""), ("Add To Recent Locations", ""),
            ("Allow Closed", ""), ("Checkout Comment", ""), ("Email", ""), ("Extension", ""), ("Fail On Error", "true"), ("Ignore Iug", ""), ("Modified", ""),
            ("Name", "Engagement letter"), ("Parent Container", parent_container), ("Parent Document", ""), ("Partial Profiling", ""), ("Return Value", ""),
            ("Sanitise Name", ""), ("Sent", ""), ("Update Recent Attributes", ""), ("Ver Name", ""), ("Folder Name", folder_name)];
        // The built-in fields sit at the root, while Client and Matter go into a child set named
        // "Profile"; the server stores these under the attribute ids that the cabinet pairs with
        // those names.
        var fields = ServiceFieldSets.Of(builtin, "Profile", ("Client", "ACME-001"), ("Matter", "M-2026-42"));
        return await upload.UploadDocumentAsync(_connector.Context, connection, authorisation, _connector.ActionSettings(upload),
            fields, document, string.Empty, references, CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_stored_with_its_profile_and_found_by_a_browse_of_its_cabinet_and_folder()
    {
        // The cabinet pairs attribute ids with the names Client and Matter, and the stored profile
        // is asserted by those ids.
        var cabinet = _server.AddCabinet("NG-8HQ2K4TZ", "Litigation", "CA-4T7Q2W9X", ("1001", "Client"), ("1002", "Matter"));
        var folder = _server.AddFolder(cabinet.Id, "Correspondence");
        var references = new DocumentReferences();

        var uploaded = await Upload(Connection(_server.ServiceUrl), SignedIn(), folder.Id, references);

        Assert.True(uploaded.Status == StatusCodes.Success, string.Join("; ", uploaded.Errors ?? []));
        var stored = Assert.Single(_server.Documents);
        // The stored name comes from the Name field, not the local file name; Ext comes from the
        // file's extension.
        Assert.Equal((folder.Id, "Engagement letter", "pdf", "%PDF-1.4 engagement letter"),
            (stored.ParentId, stored.Name, stored.Ext, System.Text.Encoding.UTF8.GetString(stored.Content)));
        Assert.Equal(new Dictionary<string, string> { ["1001"] = "ACME-001", ["1002"] = "M-2026-42" }, stored.Profile);
        // The upload adds exactly one reference, which carries the id the server gave the
        // document.
        Assert.Equal(stored.Id, Assert.Single(references).InternalValue);

        // The browse goes from the cabinets to the cabinet's folders and into the folder, which lists the document.
        var browse = _connector.Action<IBrowse>("BrowseMattersFolders");
        // All three browse levels are switched on because the walk below passes through cabinets,
        // folders and documents.
        var browse_settings = _connector.ActionSettings(browse, ("BrowseCabinets", "true"), ("BrowseFolders", "true"), ("BrowseDocuments", "true"));
        // Fails the test on any non-success status and reduces each node to its id and name.
        async Task<IReadOnlyList<(string Id, string Name)>> Children(string node_id)
        {
            var children = await browse.GetChildrenAsync(_connector.Context, Connection(_server.ServiceUrl), SignedIn(), browse_settings, node_id, CancellationToken.None);
            Assert.True(children.Status == StatusCodes.Success, string.Join("; ", children.Errors ?? []));
            return children.Children!.Select(node => (node.Id, node.Name)).ToList();
        }
        // "type=Cabinets" is the root node; each later call uses an id taken from the previous
        // listing, so the test only assumes that the document id contains "id=" and the stored id.
        var cabinet_node = Assert.Single(await Children("type=Cabinets"));
        var folder_node = Assert.Single(await Children(cabinet_node.Id));
        Assert.Equal("Correspondence", folder_node.Name);
        var document_node = Assert.Single(await Children(folder_node.Id));
        Assert.Equal("Engagement letter", document_node.Name);
        Assert.Contains("id=" + stored.Id, document_node.Id);
    }

    [Fact]
    public async Task A_missing_sub_folder_fails_the_upload_when_missing_folders_are_not_created()
    {
        var cabinet = _server.AddCabinet("NG-8HQ2K4TZ", "Litigation", "CA-4T7Q2W9X", ("1001", "Client"), ("1002", "Matter"));
        var folder = _server.AddFolder(cabinet.Id, "Correspondence");

        // "Archive" does not exist in the folder, and the upload is expected to fail with the
        // connector's message instead of creating it.
        var result = await Upload(Connection(_server.ServiceUrl), SignedIn(), folder.Id, new DocumentReferences(), "Archive");

        Assert.Equal((StatusCodes.Error, "Sub folder not found: Archive"), (result.Status, Assert.Single(result.Errors!)));
        Assert.Empty(_server.Documents);
    }

    [Fact]
    public async Task A_document_node_from_a_folder_listing_is_found_again_by_its_id()
    {
        var cabinet = _server.AddCabinet("NG-8HQ2K4TZ", "Litigation", "CA-4T7Q2W9X", ("1001", "Client"), ("1002", "Matter"));
        var folder = _server.AddFolder(cabinet.Id, "Correspondence");
        await Upload(Connection(_server.ServiceUrl), SignedIn(), folder.Id, new DocumentReferences());
        var browse = _connector.Action<IBrowse>("BrowseMattersFolders");
        var browse_settings = _connector.ActionSettings(browse, ("BrowseFolders", "true"), ("BrowseDocuments", "true"));
        // This starts from a folder node id that the test builds in the "type=Folder&id=" form,
        // instead of browsing down from the cabinets.
        var children = await browse.GetChildrenAsync(_connector.Context, Connection(_server.ServiceUrl), SignedIn(), browse_settings, "type=Folder&id=" + folder.Id, CancellationToken.None);
        var document_node = Assert.Single(children.Children!);

        // GetNodeAsync must resolve the id produced by the listing back to the same node.
        var node = await browse.GetNodeAsync(_connector.Context, Connection(_server.ServiceUrl), SignedIn(), browse_settings, document_node.Id, CancellationToken.None);

        Assert.True(node.Status == StatusCodes.Success, string.Join("; ", node.Errors ?? []));
        Assert.Equal(("Engagement letter", document_node.Id), (node.Node.Name, node.Node.Id));
    }

    [Fact]
    public void Two_bracketed_groups_joined_by_or_parse_as_both_statements()
    {
        // Each bracket holds one "{Field} eq {value}" statement, and the two brackets are joined
        // by "or".
        var expression = PriraTor.Connectors.NetDocuments.Common.Search.SearchParsing.ParseSearchExpression("({Name} eq {a}) or ({Name} eq {b})");

        var or_expression = Assert.IsType<PriraTor.Connectors.NetDocuments.Common.Search.OrSearchExpression>(expression);
        // The parse is expected to give an Or whose branches are Ands of one statement each; the
        // values come out in input order, "a" then "b".
        Assert.Equal(["a", "b"], or_expression.Select(x => Assert.IsType<PriraTor.Connectors.NetDocuments.Common.Search.AndSearchExpression>(x).Cast<PriraTor.Connectors.NetDocuments.Common.Search.SearchStatement>().Single().Value));
    }

    [Fact]
    public async Task Wrong_settings_get_the_connectors_own_errors()
    {
        var cabinet = _server.AddCabinet("NG-8HQ2K4TZ", "Litigation", "CA-4T7Q2W9X", ("1001", "Client"), ("1002", "Matter"));
        var folder = _server.AddFolder(cabinet.Id, "Correspondence");

        // A Service URL that is no absolute address: the connector's own message.
        var result = await Upload(Connection("api.netdocuments.local"), SignedIn(), folder.Id, new DocumentReferences());
        Assert.Equal(StatusCodes.Error, result.Status);
        // The message is prefixed with the action's method name and includes the bad value.
        Assert.Equal(["UploadDocumentAsync Ex: Service URL is not formatted correctly: Value=api.netdocuments.local"], result.Errors);

        // No sign-in, then a token the API refuses: nothing is stored.
        result = await Upload(Connection(_server.ServiceUrl), new ClientAuthorisation(), folder.Id, new DocumentReferences());
        // With no OAuth type set, the connector returns Unauthorized with its own message.
        Assert.Equal((StatusCodes.Unauthorized, "Client requires OAuth authorisation"), (result.Status, Assert.Single(result.Errors!)));
        result = await Upload(Connection(_server.ServiceUrl), SignedIn("expired"), folder.Id, new DocumentReferences());
        // A token the server does not know gives AuthenticationError, and the server's "Invalid
        // access token" text is passed through in the error.
        Assert.Equal(StatusCodes.AuthenticationError, result.Status);
        Assert.Contains("Invalid access token", Assert.Single(result.Errors!));
        // None of the three failed uploads may leave a document behind.
        Assert.Empty(_server.Documents);
    }
}
