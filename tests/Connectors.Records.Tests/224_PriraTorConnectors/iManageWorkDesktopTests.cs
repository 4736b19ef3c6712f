/*
 * Tests the connector from both sides against a local REST test server, started with customer
 * cust-7, library ACTIVE and one access token. The service side loads the connector type as a
 * ServiceConnector and authenticates each call with that same token through User. Its Upload sends
 * every built-in field name, most of them empty, into a folder the test created. The tests then
 * read the server's Documents list, or search and download through the connector. The desktop side
 * loads the same type as a ManifestConnector and signs in with a user name and password that the
 * server is told to accept. Dispose releases both connectors and removes the temp folder.
 */
using Connectors.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Stubs.iManageWorkService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;
using Contracts = Connectors.Tests.ConnectorHost.Contracts;

namespace Connectors.Records.Tests.iManageWorkDesktop;

/// <summary>
/// The iManage Work desktop connector's service side (224 over the REST client 227), loaded through its manifest: a
/// document uploaded with its profile fields to a folder of the stand-in REST API (stubs/iManageWorkService) with the
/// user's token is filed with them and found again by the document search; a malformed Service URL gets the
/// connector's own error. Its desktop side (the client connector, signing in with a user name and password) files a
/// document the same way; a wrong password gets the connector's error and nothing is filed.
/// </summary>
public sealed class iManageWorkDesktopTests : IAsyncLifetime, IDisposable
{
    private const string CONNECTOR_ID = "iManage.Work.Rest";
    /// <summary>
    /// The server is started with this token and User presents it, so the two always match.
    /// </summary>
    private const string ACCESS_TOKEN = "imanage-desktop-token";
    private readonly string _folder = Directory.CreateTempSubdirectory("imanage-desktop-").FullName;
    private readonly ServiceConnector _connector = new(typeof(PriraTor.Connectors.iManageWork.Client.Connector), CONNECTOR_ID);
    /// <summary>
    /// The same connector type as _connector, loaded for the client-side actions that the desktop
    /// test uses.
    /// </summary>
    private readonly ManifestConnector _desktop = new(typeof(PriraTor.Connectors.iManageWork.Client.Connector), CONNECTOR_ID);
    private iManageWorkServer _server = null!;

    public async Task InitializeAsync() => _server = await iManageWorkServer.StartAsync("cust-7", "ACTIVE", ACCESS_TOKEN);

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        _desktop.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Only the service URL varies, so the malformed-URL test can pass text that is not a URL.
    /// </summary>
    private PriraTor.Connectors.Sdk.Service.ISettings Connection(string service_url) => _connector.ConnectionSettings(
        ("ConnectorVersion", "V2"), ("SERVICE_URL", service_url), ("AuthenticationType", "OAuth"), ("CustomerId", "cust-7"),
        ("LibraryId", "ACTIVE"), ("AccessLevel", "user"), ("AuthorisationType", "Implicit"));

    private static ClientAuthorisation User() =>
        new() { Type = InteractiveAuthorisationTypes.OAuth2, OAuth = new OAuth2ClientAuthorisation { AccessToken = ACCESS_TOKEN } };

    /// <summary>
    /// Twenty-nine named fields followed by Custom1 to Custom30 from the spread, 59 names in all.
    /// </summary>
    private static readonly string[] BuiltinFields =
    [
        "Description", "Author", "Class", "Comments", "Database", "Declare As Record", "Folder", "Location", "Operator",
        "Parent Document New Version", "Parent Document Replace Version", "Populate Client Using Matter", "Private Search Folder",
        "Public Search Folder", "Security Default Visibility", "Security Include External Users/Groups", "Security Inherited",
        "Security User ACL", "Security Group ACL", "SharedAs", "SubClass", "Sub Folder", "Workspace Tab", "Type",
        "Workspace By Custom Property", "Workspace By Description", "Workspace By Name", "Copy Profile From Document",
        "Copy Security From Document", .. Enumerable.Range(1, 30).Select(i => $"Custom{i}"),
    ];

    private async Task<PriraTor.Connectors.Sdk.Service.ActionResult> Upload(string service_url, string folder_id)
    {
        var document = Path.Combine(_folder, "letter-7.pdf");
        File.WriteAllText(document, "%PDF-1.4 letter 7");
        // The routing server hands the upload every built-in field it defined, most of them empty here.
        var values = new Dictionary<string, string> { ["Description"] = "Letter 7 to Hill & Co", ["Author"] = "clerk", ["Folder"] = folder_id, ["Custom1"] = "C-100" };
        // Every built-in name gets a value, an empty string where the dictionary has none.
        var fields = ServiceFieldSets.Of(BuiltinFields.Select(name => (name, values.GetValueOrDefault(name, ""))).ToArray());
        var upload = _connector.Action<IUpload>("UploadDocument");
        return await upload.UploadDocumentAsync(_connector.Context, Connection(service_url), User(), _connector.ActionSettings(upload),
            fields, document, string.Empty, new DocumentReferences(), CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_filed_with_its_profile_and_found_by_the_document_search()
    {
        var folder = _server.AddFolder("Correspondence", "clerk");

        var result = await Upload(_server.ServiceUrl, folder.Id);

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        var stored = Assert.Single(_server.Documents);
        Assert.Equal((folder.Id, "%PDF-1.4 letter 7"), (stored.FolderId, System.Text.Encoding.UTF8.GetString(stored.Content)));
        // The description is expected as the profile's name, and Custom1 as custom1.
        Assert.Equal(("Letter 7 to Hill & Co", "clerk", "C-100"),
            ((string?)stored.Profile["name"], (string?)stored.Profile["author"], (string?)stored.Profile["custom1"]));

        var search = _connector.Action<ISearch>("Document");
        // The filter is a lower-case part of the description, and the one document must match it,
        // so the search is expected to ignore case.
        var query = new SearchQuery("Documents", LogicalOperators.And, [new SearchFilter("Name", FilterOperators.Contains, "letter 7")]);
        var found = await search.SearchNodesAsync(_connector.Context, Connection(_server.ServiceUrl), User(),
            _connector.ActionSettings(search), query, "", CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join(';', found.Errors ?? []));
        var node = Assert.Single(found.Nodes!);
        // The node is the document, not a folder.
        Assert.Equal(("Letter 7 to Hill & Co", false), (node.Name, node.IsContainer));
    }

    [Fact]
    public async Task A_downloaded_document_is_read_from_its_start()
    {
        // The upload's result is not checked here; Single below fails if nothing was filed.
        await Upload(_server.ServiceUrl, _server.AddFolder("Correspondence", "clerk").Id);
        var download = _connector.Action<IDownload>("Document");

        var result = await download.GetContentStreamAsync(_connector.Context, Connection(_server.ServiceUrl), User(),
            _connector.ActionSettings(download), _server.Documents.Single().Id, CancellationToken.None);

        // ReadToEnd reads from the stream's current position, so the full text comes back only if
        // the stream is handed over at its start.
        using var content = new StreamReader(result.ContentStream!);
        Assert.Equal("%PDF-1.4 letter 7", content.ReadToEnd());
    }

    [Fact]
    public async Task A_malformed_service_url_gets_the_connectors_error_and_nothing_is_filed()
    {
        var folder = _server.AddFolder("Correspondence", "clerk");

        var result = await Upload("not a url", folder.Id);

        Assert.Equal(StatusCodes.Error, result.Status);
        // The connector's message echoes the rejected value.
        Assert.Equal("Service URL is not formatted correctly: Value=not a url", Assert.Single(result.Errors!));
        Assert.Empty(_server.Documents);
    }

    [Fact]
    public async Task Desktop_upload_signs_in_and_files_the_document_and_a_wrong_password_gets_the_connectors_error()
    {
        // The server accepts only this user and password for the Login sign-in, so any other
        // password is refused.
        _server.AllowLogin("clerk", "s3cret");
        var folder = _server.AddFolder("Correspondence", "clerk");
        var document = Path.Combine(_folder, "memo-3.pdf");
        File.WriteAllText(document, "%PDF-1.4 memo 3");
        var context = new ApplicationContext(_desktop.Services.CreateScope().ServiceProvider);
        var upload = _desktop.Action<IAsyncUploadDocument>("UploadDocument");
        // Local to this test because the client settings need the context. It signs in by Login
        // with USER_NAME and PASSWORD rather than with a token.
        PriraTor.Connectors.Sdk.Client.ISettings Connection(string password) => Settings.Of(_desktop.Instance.SettingDefinitions, context,
            ("ConnectorVersion", "V2"), ("SERVICE_URL", _server.ServiceUrl), ("AuthenticationType", "Login"), ("CustomerId", "cust-7"),
            ("LibraryId", "ACTIVE"), ("AccessLevel", "user"), ("USER_NAME", "clerk"), ("PASSWORD", password), ("AuthorisationType", "Implicit"));
        // Filled by GetBuiltinUploadFields; enumerating it as core field definition objects gives
        // each field's name.
        var definitions = new PriraTor.ConnectorHost.Client.Upload.FieldSetDefinition("Document", false);
        upload.GetBuiltinUploadFields(context, Connection("s3cret"), Settings.Of(upload.SettingDefinitions, context), definitions);
        var values = new Dictionary<string, string> { ["Description"] = "Memo 3", ["Author"] = "clerk", ["Folder"] = folder.Id };
        // As on the service side, every defined field is sent, with an empty value unless one is
        // given.
        var fields = FieldSetMapper.Map(Contracts.FieldSet(((IEnumerable<PriraTor.ConnectorHost.Client.Upload.ICoreFieldDefinitionObject>)definitions)
            .Select(f => (f.Name, values.GetValueOrDefault(f.Name, ""))).ToArray()));
        // This local Upload hides the class's Upload method within this test. Both attempts share
        // the same field set and file, and the document information is passed as null.
        async Task<PriraTor.Connectors.Sdk.Client.ActionResult> Upload(string password, DocumentReferences references) =>
            await upload.UploadDocumentAsync(context, Connection(password), Settings.Of(upload.SettingDefinitions, context), fields, document, "", references, null!, CancellationToken.None);

        var references = new DocumentReferences();
        Assert.Equal(PriraTor.Connectors.Sdk.Client.ActionResult.Success, await Upload("s3cret", references));

        var stored = Assert.Single(_server.Documents);
        Assert.Equal((folder.Id, "Memo 3", "clerk"), (stored.FolderId, (string?)stored.Profile["name"], (string?)stored.Profile["author"]));
        // The reference named DOCID holds the server's document id.
        Assert.Equal(stored.Id, references["DOCID"].InternalValue);

        Assert.Equal(PriraTor.Connectors.Sdk.Client.ActionResult.Error, await Upload("wrong", new DocumentReferences()));
        // Both uploads share the context, so the message is looked for among all its errors rather
        // than as the only one.
        Assert.Contains(context.UserErrors, error => error.Contains("Invalid user name or password"));
        // Still the single document from the first upload: the refused attempt filed nothing.
        Assert.Single(_server.Documents);
    }
}
