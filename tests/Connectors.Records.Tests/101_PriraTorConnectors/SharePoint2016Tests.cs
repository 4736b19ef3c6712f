/*
 * Runs the SharePoint 2016 connector's upload, search, browse and download actions through a
 * ServiceConnector against an in-process SharePointServer, then checks both the action results and
 * what the server stored. xUnit builds a new instance for each test, so every test gets its own
 * temp folder and its own server. InitializeAsync starts the server with the account that
 * Connection signs in as and adds the library before any test body runs. Most tests call Upload
 * first and then inspect the server or run a second action against the stored file. DisposeAsync
 * stops the server; Dispose releases the connector and deletes the temp folder.
 */
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using SharePointService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.SharePoint2016;

/// <summary>
/// The SharePoint 2016 connector's service side (101 over its library 199), loaded through its manifest: a document
/// uploaded with a field value to the stand-in server (stubs/SharePointService, reached through the client object
/// model stand-in stubs/Microsoft.SharePoint.Client) is stored with that value and found again by a search.
/// </summary>
public sealed class SharePoint2016Tests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// Passed to ServiceConnector together with a type from the connector's assembly to choose
    /// which connector is loaded.
    /// </summary>
    private const string CONNECTOR_ID = "Microsoft.SharePoint.2016";
    /// <summary>
    /// Field initialisers run once per test instance, so uploads never share local source files
    /// between tests.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("sharepoint2016").FullName;
    private readonly ServiceConnector _connector = new(typeof(PriraTor.Connectors.SharePoint.Authentication.AzureAppRegistration), CONNECTOR_ID);
    /// <summary>
    /// Assigned in InitializeAsync, which xUnit awaits before each test, so null! only silences the
    /// nullable warning.
    /// </summary>
    private SharePointServer _server = null!;

    public async Task InitializeAsync()
    {
        // These credentials must match Connection's Username and default password; the
        // wrong-password test relies on no other pair being accepted.
        _server = await SharePointServer.StartAsync("clerk", "s3cret");
        // The "Shared Documents" name is the one the uploads' Folder field and the asserted paths
        // use, and the "Reference" column is what lets the Reference field be stored.
        _server.AddList("Documents", "Shared Documents", true, "Reference");
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Domain is sent empty, and only the password can be overridden, so the logon test changes
    /// nothing else.
    /// </summary>
    private PriraTor.Connectors.Sdk.Service.ISettings Connection(string password = "s3cret") => _connector.ConnectionSettings(
        ("SiteUrl", _server.SiteUrl), ("Domain", ""), ("Username", "clerk"), ("Password", password), ("AuthenticationMethod", "Default"));

    private async Task<PriraTor.Connectors.Sdk.Service.ActionResult> Upload(PriraTor.Connectors.Sdk.Service.ISettings connection)
    {
        var document = Path.Combine(_folder, "invoice-42.pdf");
        // This exact text is compared later against the stored or downloaded bytes; it is ASCII,
        // so a UTF-8 decode returns it unchanged.
        File.WriteAllText(document, "%PDF-1.4 invoice 42");
        var fields = ServiceFieldSets.Of(("Folder", "Shared Documents"), ("Reference", "INV-42"));
        var upload = _connector.Action<IUpload>("UploadDocument");
        return await upload.UploadDocumentAsync(_connector.Context, connection, new ClientAuthorisation(), _connector.ActionSettings(upload),
            fields, document, string.Empty, new DocumentReferences(), CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_stored_with_its_field_and_found_by_search()
    {
        var result = await Upload(Connection());

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        // The server keys files by server-relative path (WebPath plus library and file name),
        // whereas search, browse and download use the absolute SiteUrl form.
        var stored = _server.GetFile(_server.WebPath + "/Shared Documents/invoice-42.pdf");
        Assert.NotNull(stored);
        Assert.Equal("%PDF-1.4 invoice 42", System.Text.Encoding.UTF8.GetString(stored.Value.content));
        Assert.Equal("INV-42", stored.Value.fields["Reference"]);

        var search = _connector.Action<ISearch>("DocumentAndFolder");
        // A BeginsWith filter on Name, so "invoice-4" matches "invoice-42.pdf".
        var query = new SearchQuery("Files", LogicalOperators.And, [new SearchFilter("Name", FilterOperators.BeginsWith, "invoice-4")]);
        var found = await search.SearchNodesAsync(_connector.Context, Connection(), new ClientAuthorisation(),
            _connector.ActionSettings(search, ("SearchType", "Files"), ("MaxResults", "10")), query, "", CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join(';', found.Errors ?? []));
        var node = Assert.Single(found.Nodes!);
        // A file node has the absolute URL as its Id and is not a container.
        Assert.Equal((_server.SiteUrl + "/Shared Documents/invoice-42.pdf", false), (node.Id, node.IsContainer));
    }

    [Fact]
    public async Task Upload_with_a_document_set_stores_the_document_inside_the_set()
    {
        var document = Path.Combine(_folder, "invoice-42.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 42");
        // Naming a document set is expected to put the file in a "Case-42" folder under the
        // library rather than in the library root.
        var fields = ServiceFieldSets.Of(("Folder", "Shared Documents"), ("DocumentSet", "Case-42"), ("Document Set Content Type", "Document"));
        var upload = _connector.Action<IUpload>("UploadDocument");
        var result = await upload.UploadDocumentAsync(_connector.Context, Connection(), new ClientAuthorisation(), _connector.ActionSettings(upload),
            fields, document, string.Empty, new DocumentReferences(), CancellationToken.None);

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        Assert.NotNull(_server.GetFile(_server.WebPath + "/Shared Documents/Case-42/invoice-42.pdf"));
        // Checks that the file was not also written to the library root.
        Assert.Null(_server.GetFile(_server.WebPath + "/Shared Documents/invoice-42.pdf"));
    }

    [Fact]
    public async Task A_new_version_whose_workflow_fails_leaves_the_existing_document_in_place()
    {
        Assert.Equal(StatusCodes.Success, (await Upload(Connection())).Status);

        // This reuses the local file that the first Upload wrote; it is not written again here.
        var document = Path.Combine(_folder, "invoice-42.pdf");
        // The fields name a workflow; the test expects this upload to return Error while the
        // version stored by the first upload stays at its path.
        var fields = ServiceFieldSets.Of(("Folder", "Shared Documents"), ("RunWorkflow", "Approval"));
        var upload = _connector.Action<IUpload>("UploadDocument");
        var result = await upload.UploadDocumentAsync(_connector.Context, Connection(), new ClientAuthorisation(), _connector.ActionSettings(upload),
            fields, document, string.Empty, new DocumentReferences(), CancellationToken.None);

        Assert.Equal(StatusCodes.Error, result.Status);
        Assert.NotNull(_server.GetFile(_server.WebPath + "/Shared Documents/invoice-42.pdf"));
    }

    [Fact]
    public async Task Browsing_the_library_lists_the_uploaded_document_as_selectable()
    {
        Assert.Equal(StatusCodes.Success, (await Upload(Connection())).Status);

        var browse = _connector.Action<IBrowse>("DocumentAndFolder");
        var children = await browse.GetChildrenAsync(_connector.Context, Connection(), new ClientAuthorisation(),
            _connector.ActionSettings(browse, ("BrowseType", "Documents")), _server.SiteUrl + "/Shared Documents", CancellationToken.None);

        Assert.True(children.Status == StatusCodes.Success, string.Join(';', children.Errors ?? []));
        var child = Assert.Single(children.Children!);
        // Browse lists the document by name without its extension, as selectable and not a
        // container.
        Assert.Equal(("invoice-42", true, false), (child.Name, child.CanSelect, child.IsContainer));
    }

    [Fact]
    public async Task Download_returns_the_uploaded_content()
    {
        Assert.Equal(StatusCodes.Success, (await Upload(Connection())).Status);

        var download = _connector.Action<IDownload>("Document");
        // The using disposes the result, which holds the ContentStream read below.
        using var result = await download.GetContentStreamAsync(_connector.Context, Connection(), new ClientAuthorisation(),
            _connector.ActionSettings(download), _server.SiteUrl + "/Shared Documents/invoice-42.pdf", CancellationToken.None);

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        // Unlike the browse name, the download's FileName keeps the extension.
        Assert.Equal("invoice-42.pdf", result.FileName);
        Assert.Equal("%PDF-1.4 invoice 42", new StreamReader(result.ContentStream!).ReadToEnd());
    }

    [Fact]
    public async Task Wrong_password_gets_the_connectors_logon_denied_status()
    {
        var result = await Upload(Connection(password: "wrong"));

        Assert.Equal(StatusCodes.LogonDenied, result.Status);
        // A refused logon must leave nothing on the server.
        Assert.Null(_server.GetFile(_server.WebPath + "/Shared Documents/invoice-42.pdf"));
    }
}
