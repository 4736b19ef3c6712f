/*
 * Runs the OneDrive connector's service side against a local Graph server started for each test.
 * It covers upload into created sub-folders, browsing down from the Users tab, paged folder
 * listings, downloads by type and token refresh. InitializeAsync starts the server with the valid
 * access and refresh tokens, adds one user, and points the Graph SDK at the server through a
 * process-wide environment variable. DisposeAsync clears that variable before stopping the server,
 * and Dispose deletes the temporary folder. Load builds a connector signed in with a chosen token,
 * and any token other than TOKEN is rejected by the server.
 */
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Integrations.Authentication.OAuth2;
using Stubs.MicrosoftGraphService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Tests.OneDrive;

/// <summary>
/// The OneDrive connector's service side, loaded through its manifest, against the Graph stand-in
/// (stubs/MicrosoftGraphService) on 127.0.0.1: the stubbed Graph SDK (stubs/Microsoft.Graph.V4) takes the stand-in's
/// address from MICROSOFT_GRAPH_BASE_ADDRESS, and the host's OAuth2 handler factory holds the signed-in user's token,
/// the one the server was made with. (The client side's output action loads the WPF
/// browse-window settings, which need the Windows desktop runtime.)
/// </summary>
[Collection("MicrosoftGraph")]
public sealed class OneDriveTests : IAsyncLifetime, IDisposable
{
    private const string TOKEN = "graph-test-token";
    private const string REFRESH_TOKEN = "graph-refresh-token";
    /// <summary>
    /// The service connector type is looked up by name at run time and throws if its assembly
    /// cannot be loaded.
    /// </summary>
    private static readonly Type ServiceConnectorType =
        Type.GetType("PriraTor.Connectors.Microsoft.OneDrive.Service.Connector, PriraTor.Connectors.Microsoft.OneDrive", true)!;
    /// <summary>
    /// Authorisation passed to every action call, marking the session as signed in through OAuth2.
    /// </summary>
    private static readonly ClientAuthorisation SignedIn = new() { Type = InteractiveAuthorisationTypes.OAuth2 };
    private readonly string _folder = Directory.CreateTempSubdirectory("onedrive").FullName;
    private GraphServer _server = null!;
    private GraphServer.User _user = null!;

    public async Task InitializeAsync()
    {
        _server = await GraphServer.StartAsync(TOKEN, REFRESH_TOKEN);
        _user = _server.AddUser("Avery Quinn", "avery@contoso.example");
        Environment.SetEnvironmentVariable("MICROSOFT_GRAPH_BASE_ADDRESS", _server.BaseUrl);
    }

    public async Task DisposeAsync()
    {
        Environment.SetEnvironmentVariable("MICROSOFT_GRAPH_BASE_ADDRESS", null);
        await _server.DisposeAsync();
    }

    public void Dispose() => Directory.Delete(_folder, true);

    /// <summary>
    /// With no refresh token the handler has nothing to refresh with, so only the refresh test
    /// passes one.
    /// </summary>
    private ServiceConnector Load(string token = TOKEN, string? refresh_token = null) => new(ServiceConnectorType, "Microsoft.OneDrive",
        OAuth2Services.SignedIn(new OAuthToken { AccessToken = token, RefreshToken = refresh_token, TokenType = "Bearer" }, _server.BaseUrl));

    [Fact]
    public async Task Upload_creates_the_missing_sub_folder_and_stores_the_document_there()
    {
        var invoices = _server.AddFolder(_user, "Invoices");
        var document = Path.Combine(_folder, "scan-0042.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 42");

        using var connector = Load();
        var upload = connector.Action<IUpload>("UploadDocument");
        var references = new DocumentReferences();
        // CreateMissingFolders lets the upload create the Sub Folder Name path below Invoices, one
        // folder per path segment.
        var result = await upload.UploadDocumentAsync(connector.Context, connector.ConnectionSettings(), SignedIn,
            connector.ActionSettings(upload, ("CreateMissingFolders", "true")),
            ServiceFieldSets.Of(("Folder", invoices.Id), ("Sub Folder Name", "2026/December")),
            document, string.Empty, references, CancellationToken.None);

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        // Two nested folders must have been created, the second inside the first, and the only
        // file must sit in the innermost one with the uploaded bytes.
        var year = Assert.Single(_server.Items, item => item.ParentId == invoices.Id);
        var month = Assert.Single(_server.Items, item => item.ParentId == year.Id);
        Assert.Equal(("2026", true, "December", true), (year.Name, year.IsFolder, month.Name, month.IsFolder));
        var stored = Assert.Single(_server.Items, item => !item.IsFolder);
        Assert.Equal(("scan-0042.pdf", month.Id, "%PDF-1.4 invoice 42"), (stored.Name, stored.ParentId, System.Text.Encoding.UTF8.GetString(stored.Content)));
        // The upload records the stored item's id as the document's single reference.
        Assert.Equal(stored.Id, Assert.Single(references).InternalValue);
    }

    [Fact]
    public async Task Browse_walks_from_the_users_tab_to_the_drive_and_lists_its_folders_and_documents()
    {
        var invoices = _server.AddFolder(_user, "Invoices");
        _server.AddFile(_user, "readme.txt", "hello"u8.ToArray());

        using var connector = Load();
        var browse = connector.Action<IBrowse>("DriveFolderDocument");
        var settings = connector.ActionSettings(browse, ("BrowseFolders", "true"), ("BrowseDocuments", "true"));

        // Lists a node's children and fails the test with the action's errors if the call fails; a
        // null id lists the top level.
        async Task<List<IBrowseNode>> Children(string? node_id)
        {
            var children = await browse.GetChildrenAsync(connector.Context, connector.ConnectionSettings(), SignedIn, settings, node_id, CancellationToken.None);
            Assert.True(children.Status == StatusCodes.Success, string.Join(';', children.Errors ?? []));
            return children.Children!.ToList();
        }

        // The walk goes from the top level to the Users tab, then to the one user, that user's
        // single drive, and finally the drive's folders and files together.
        var users_tab = Assert.Single(await Children(null), node => node.Name == "Users");
        var user = Assert.Single(await Children(users_tab.Id));
        Assert.Equal("Avery Quinn", user.Name);
        var drive = Assert.Single(await Children(user.Id));
        var items = await Children(drive.Id);
        Assert.Equal(["Invoices", "readme.txt"], items.Select(node => node.Name));
        Assert.True(items[0].IsContainer);
        Assert.False(items[1].IsContainer);
    }

    [Fact]
    public async Task Browse_lists_every_page_of_a_folders_children()
    {
        // The Graph stand-in answers children in pages of 100, as Graph does.
        var scans = _server.AddFolder(_user, "Scans");
        // The 101 files make two pages, 100 then 1. The {n:000} format gives names such as
        // scan-001.pdf, so scan-101.pdf is the file on the second page.
        for (var n = 1; n <= 101; n++)
            _server.AddFile(_user, $"scan-{n:000}.pdf", "%PDF-1.4"u8.ToArray(), scans.Id);

        using var connector = Load();
        var browse = connector.Action<IBrowse>("DriveFolderDocument");
        var settings = connector.ActionSettings(browse, ("BrowseFolders", "true"), ("BrowseDocuments", "true"));
        async Task<List<IBrowseNode>> Children(string? node_id) =>
            (await browse.GetChildrenAsync(connector.Context, connector.ConnectionSettings(), SignedIn, settings, node_id, CancellationToken.None)).Children!.ToList();

        var users_tab = Assert.Single(await Children(null), node => node.Name == "Users");
        var drive = Assert.Single(await Children(Assert.Single(await Children(users_tab.Id)).Id));
        var folder = Assert.Single(await Children(drive.Id));
        var documents = await Children(folder.Id);

        // A count of 101, together with scan-101.pdf being present, shows that the second page was
        // fetched.
        Assert.Equal(101, documents.Count);
        Assert.Contains(documents, node => node.Name == "scan-101.pdf");
    }

    [Fact]
    public async Task Download_takes_a_file_named_without_extension_by_its_type_and_a_file_of_an_unknown_type()
    {
        var inbox = _server.AddFolder(_user, "Inbox");
        // The first file has no extension and is known only by its PDF MIME type; the second has
        // an extension but a MIME type the connector is not expected to map.
        _server.AddFile(_user, "report", "%PDF-1.4"u8.ToArray(), inbox.Id).MimeType = "application/pdf";
        _server.AddFile(_user, "scan.raw", [4], inbox.Id).MimeType = "application/x-scanner-raw";

        using var connector = Load();
        object?[] create = [connector.Context, connector.ConnectionSettings(), SignedIn, null];
        // CreateClient is non-public and called through reflection. Its fourth argument receives
        // the client, and reflection writes that argument back into the array passed to Invoke,
        // which is why create[3] is read afterwards.
        connector.Instance.GetType().GetMethod("CreateClient", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!
            .Invoke(connector.Instance, create);
        var client = (PriraTor.Connectors.Microsoft.OneDrive.Library.OneDriveClient)create[3]!;

        // The filter matches *.pdf or *.raw: report is expected to be saved as report.pdf because
        // of its MIME type, and scan.raw under its own name.
        var result = await client.DownloadFilesAsync(inbox.Id, "*.pdf|*.raw", "", _folder, false, 0);

        Assert.True(result.Success, result.ErrorMessage);
        // Order sorts the file names, so the check does not depend on download order.
        Assert.Equal(["report.pdf", "scan.raw"], result.Value!.Select(Path.GetFileName).Order());
    }

    [Fact]
    public async Task A_rejected_token_is_refreshed_at_the_token_endpoint_and_a_refused_refresh_is_reported_as_unauthorised()
    {
        // Loads a connector whose access token the server rejects, along with the given refresh
        // token, and returns the status of listing the Users tab's children.
        async Task<StatusCodes> Users(string refresh_token)
        {
            using var connector = Load("expired-token", refresh_token);
            var browse = connector.Action<IBrowse>("DriveFolderDocument");
            var settings = connector.ActionSettings(browse, ("BrowseFolders", "true"));
            var users_tab = (await browse.GetChildrenAsync(connector.Context, connector.ConnectionSettings(), SignedIn, settings, null, CancellationToken.None)).Children!.Single(node => node.Name == "Users");
            return (await browse.GetChildrenAsync(connector.Context, connector.ConnectionSettings(), SignedIn, settings, users_tab.Id, CancellationToken.None)).Status;
        }

        // The service rejects the signed-in token: the host's handler refreshes it at the token endpoint and the call goes through.
        Assert.Equal(StatusCodes.Success, await Users(REFRESH_TOKEN));
        // The server's request log shows the handler posted to the token endpoint.
        Assert.Contains("POST /common/oauth2/v2.0/token", _server.Requests);
        // A refresh token the token endpoint refuses: the connector reports the call as unauthorised.
        Assert.Equal(StatusCodes.Unauthorised, await Users("revoked-refresh-token"));
    }
}
