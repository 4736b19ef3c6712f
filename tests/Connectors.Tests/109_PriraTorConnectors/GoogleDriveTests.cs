/*
 * Runs the Google Drive connector's upload and browse actions through its manifest. It also calls
 * the connector's DriveClient download directly. Everything runs against a local Drive server that
 * is started for each test. InitializeAsync sets GOOGLE_DRIVE_BASE_ADDRESS to the server's
 * ApiBaseAddress once it is up, and DisposeAsync clears the variable before stopping the server.
 * Client() builds a DriveClient on the connector's OAuthSession with the signed-in authorisation,
 * so the download tests bypass the action layer. The class has its own collection, so its tests
 * run one at a time with the variable set.
 */
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Stubs.GoogleDriveService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Tests.GoogleDrive;

/// <summary>
/// The Google Drive connector's service side, loaded through its manifest, against the Drive stand-in
/// (stubs/GoogleDriveService) on 127.0.0.1: the stubbed Drive client library (stubs/Google.Apis.Drive.v3, on the served
/// Google.Apis core) takes the stand-in's address from GOOGLE_DRIVE_BASE_ADDRESS. (The client side's actions sign in
/// through the desktop OAuth2 handler and load the WPF browse-window settings, which need the Windows desktop runtime.)
/// </summary>
[Collection(nameof(GoogleDriveTests))]
public sealed class GoogleDriveTests : IAsyncLifetime, IDisposable
{
    private const string TOKEN = "drive-test-token";
    /// <summary>
    /// Loaded by name with throwOnError true, so a missing connector assembly or type fails the
    /// class's static setup.
    /// </summary>
    private static readonly Type ClientConnectorType =
        Type.GetType("PriraTor.Connectors.Google.Drive.Client.Connector, PriraTor.Connectors.Google.Drive", true)!;
    private readonly string _folder = Directory.CreateTempSubdirectory("drive").FullName;
    /// <summary>
    /// A method rather than a field, so the browse test can pass a token the server does not
    /// accept.
    /// </summary>
    private static ClientAuthorisation SignedIn(string token = TOKEN) =>
        new() { Type = InteractiveAuthorisationTypes.OAuth2, OAuth = new OAuth2ClientAuthorisation { AccessToken = token } };
    private GoogleDriveServer _server = null!;

    public async Task InitializeAsync()
    {
        _server = await GoogleDriveServer.StartAsync(TOKEN);
        Environment.SetEnvironmentVariable("GOOGLE_DRIVE_BASE_ADDRESS", _server.ApiBaseAddress);
    }

    public async Task DisposeAsync()
    {
        Environment.SetEnvironmentVariable("GOOGLE_DRIVE_BASE_ADDRESS", null);
        await _server.DisposeAsync();
    }

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public async Task Upload_stores_the_document_in_a_sub_folder_it_creates_and_references_its_id()
    {
        var invoices = _server.AddFolder("Invoices");
        var document = Path.Combine(_folder, "scan-0042.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 42");

        using var connector = new ServiceConnector(ClientConnectorType, "Google.Drive");
        var upload = connector.Action<IUpload>("UploadDocument");
        var references = new DocumentReferences();
        var result = await upload.UploadDocumentAsync(connector.Context, connector.ConnectionSettings(), SignedIn(),
            connector.ActionSettings(upload, ("CreateMissingFolders", "true")),
            ServiceFieldSets.Of(("Folder", $"Invoices || {invoices.Id}"), ("Sub Folder Name", "2026"), ("Name", "invoice-42")),
            document, string.Empty, references, CancellationToken.None);

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        var sub_folder = Assert.Single(_server.Items, item => item.IsFolder && item.ParentId == invoices.Id);
        Assert.Equal("2026", sub_folder.Name);
        var stored = Assert.Single(_server.Items, item => !item.IsFolder);
        // The stored name gets the document's extension added to "invoice-42" and is typed
        // application/pdf.
        Assert.Equal(("invoice-42.pdf", "application/pdf", sub_folder.Id), (stored.Name, stored.MimeType, stored.ParentId));
        Assert.Equal("%PDF-1.4 invoice 42", System.Text.Encoding.UTF8.GetString(stored.Content));
        Assert.Equal(stored.Id, Assert.Single(references).InternalValue);
    }

    [Fact]
    public async Task Service_browse_lists_a_folder_and_reports_a_refused_token_as_unauthorised()
    {
        var invoices = _server.AddFolder("Invoices");
        _server.AddFile("invoice-7.pdf", "application/pdf", [1, 2, 3], invoices.Id);
        // Given no parent id, this file lies outside Invoices, so the single-child assertion shows
        // the listing is limited to the requested folder.
        _server.AddFile("elsewhere.pdf", "application/pdf", [4]);

        using var connector = new ServiceConnector(ClientConnectorType, "Google.Drive");
        var browse = connector.Action<IBrowse>("DocumentAndFolder");
        var connection = connector.ConnectionSettings();
        var settings = connector.ActionSettings(browse);

        var children = await browse.GetChildrenAsync(connector.Context, connection, SignedIn(), settings, invoices.Id, CancellationToken.None);

        Assert.Equal(StatusCodes.Success, children.Status);
        var child = Assert.Single(children.Children!);
        // A listed PDF file can be selected.
        Assert.Equal(("invoice-7.pdf", true), (child.Name, child.CanSelect));

        // "expired-token" differs from the token the server was started with, so the server
        // refuses it and the action returns Unauthorised in its status.
        var refused = await browse.GetChildrenAsync(connector.Context, connection, SignedIn("expired-token"), settings, invoices.Id, CancellationToken.None);
        Assert.Equal(StatusCodes.Unauthorised, refused.Status);
    }

    private async Task<PriraTor.Connectors.Google.Drive.Library.DriveClient> Client()
    {
        // The session type is loaded by name and constructed with the signed-in authorisation as
        // its only argument. ConnectAsync must succeed before the client is handed to a test.
        var session = (PriraTor.Connectors.Google.Drive.Library.ISession)Activator.CreateInstance(
            Type.GetType("PriraTor.Connectors.Google.Drive.Service.OAuthSession, PriraTor.Connectors.Google.Drive", true)!, SignedIn())!;
        var client = new PriraTor.Connectors.Google.Drive.Library.DriveClient(Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance, session);
        Assert.True((await client.ConnectAsync()).Success);
        return client;
    }

    [Fact]
    public async Task Download_pattern_with_an_asterisk_inside_the_name_downloads_its_files()
    {
        var inbox = _server.AddFolder("Inbox");
        _server.AddFile("invoice-7.pdf", "application/pdf", [1, 2, 3], inbox.Id, DateTimeOffset.UtcNow.AddMinutes(-5));

        // The asterisk sits inside the name, "inv*7.pdf", and must still match invoice-7.pdf. The
        // third argument is the delete pattern, left empty here.
        var result = await (await Client()).DownloadFilesAsync(inbox.Id, "inv*7.pdf", "", _folder, false, 0);

        Assert.True(result.Success, result.ErrorMessage);
        Assert.Equal("invoice-7.pdf", Path.GetFileName(Assert.Single(result.Value!)));
    }

    [Fact]
    public async Task A_file_of_a_type_with_no_known_extension_does_not_stop_the_folders_download()
    {
        var inbox = _server.AddFolder("Inbox");
        _server.AddFile("invoice-7.pdf", "application/pdf", [1, 2, 3], inbox.Id, DateTimeOffset.UtcNow.AddMinutes(-5));
        // Its MIME type maps to no known file extension, but the download keeps the name as stored
        // and continues with the other files.
        _server.AddFile("scan.raw", "application/x-scanner-raw", [4], inbox.Id, DateTimeOffset.UtcNow.AddMinutes(-5));

        var result = await (await Client()).DownloadFilesAsync(inbox.Id, "*", "", _folder, false, 0);

        Assert.True(result.Success, result.ErrorMessage);
        // Order() makes the comparison independent of the order in which the client returns the
        // downloaded paths.
        Assert.Equal(["invoice-7.pdf", "scan.raw"], result.Value!.Select(Path.GetFileName).Order());
    }

    [Fact]
    public async Task Files_matching_only_the_delete_pattern_are_deleted()
    {
        var inbox = _server.AddFolder("Inbox");
        _server.AddFile("invoice-7.pdf", "application/pdf", [1, 2, 3], inbox.Id, DateTimeOffset.UtcNow.AddMinutes(-5));
        _server.AddFile("notes.txt", "text/plain", [4], inbox.Id, DateTimeOffset.UtcNow.AddMinutes(-5));

        // notes.txt matches only the "*.txt" delete pattern. It is removed from the server without
        // being downloaded, while the PDF matching "*.pdf" is downloaded.
        var result = await (await Client()).DownloadFilesAsync(inbox.Id, "*.pdf", "*.txt", _folder, false, 0);

        Assert.True(result.Success, result.ErrorMessage);
        Assert.Equal("invoice-7.pdf", Path.GetFileName(Assert.Single(result.Value!)));
        Assert.DoesNotContain(_server.Items, item => item.Name == "notes.txt");
    }
}
