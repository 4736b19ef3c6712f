/*
 * Runs the Dropbox connector's service side in the test process against a local Dropbox server
 * that is started per test and accepts one token. The connector finds that server because
 * InitializeAsync puts its address into the process environment, and DisposeAsync clears it again.
 * Tests create folders on the server, then upload and browse by item id, either with an OAuth2
 * authorisation or without a usable one.
 */
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Stubs.DropboxService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Tests.Dropbox;

/// <summary>
/// The Dropbox connector's service side, loaded through its manifest, against the Dropbox stand-in
/// (stubs/DropboxService) on 127.0.0.1: the stubbed Dropbox SDK (stubs/Dropbox.Api) takes the stand-in's address from
/// DROPBOX_API_BASE_ADDRESS. (The client side's actions load the WPF browse-window settings.)
/// </summary>
[Collection(nameof(DropboxTests))]
public sealed class DropboxTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// The server is started with this token and SignedIn presents it, so only requests carrying it
    /// are accepted.
    /// </summary>
    private const string TOKEN = "dropbox-test-token";
    /// <summary>
    /// Loaded by assembly-qualified name with throwOnError true, so a missing type fails on the
    /// class's first use instead of yielding null.
    /// </summary>
    private static readonly Type ConnectorType =
        Type.GetType("PriraTor.Connectors.Dropbox.Service.Connector, PriraTor.Connectors.Dropbox", true)!;
    private static readonly ClientAuthorisation SignedIn =
        new() { Type = InteractiveAuthorisationTypes.OAuth2, OAuth = new OAuth2ClientAuthorisation { AccessToken = TOKEN } };
    /// <summary>
    /// Per-test temp folder that holds the document to upload.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("dropbox").FullName;
    private DropboxServer _server = null!;

    public async Task InitializeAsync()
    {
        _server = await DropboxServer.StartAsync(TOKEN);
        // The variable is process-wide; xUnit runs the tests of one collection one after another,
        // so two tests here never overwrite each other's address.
        Environment.SetEnvironmentVariable("DROPBOX_API_BASE_ADDRESS", _server.BaseUrl);
    }

    public async Task DisposeAsync()
    {
        // Cleared before the server stops, so nothing that runs later picks up an address that no
        // longer answers.
        Environment.SetEnvironmentVariable("DROPBOX_API_BASE_ADDRESS", null);
        await _server.DisposeAsync();
    }

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public async Task Upload_stores_the_document_in_the_folder_and_browse_lists_it()
    {
        // AddFolder returns the created item, and its Id, not its path, is what the upload's
        // Folder field and the browse take.
        var invoices = _server.AddFolder("/Invoices");
        var document = Path.Combine(_folder, "invoice-77.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 77");

        using var connector = new ServiceConnector(ConnectorType, "Dropbox");
        var upload = connector.Action<IUpload>("UploadDocument");
        var references = new DocumentReferences();
        // The connection settings carry no values here; the sign-in travels as the
        // ClientAuthorisation argument.
        var result = await upload.UploadDocumentAsync(connector.Context, connector.ConnectionSettings(), SignedIn, connector.ActionSettings(upload),
            ServiceFieldSets.Of(("Folder", invoices.Id)), document, string.Empty, references, CancellationToken.None);

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        // The only non-folder item is the uploaded file, stored under the folder's path with the
        // document's file name.
        var stored = Assert.Single(_server.Items, item => !item.IsFolder);
        Assert.Equal("/Invoices/invoice-77.pdf", stored.Path);
        Assert.Equal("%PDF-1.4 invoice 77", System.Text.Encoding.UTF8.GetString(stored.Content));
        // The single reference the upload adds is the stored item's id.
        Assert.Equal(stored.Id, Assert.Single(references).InternalValue);

        var browse = connector.Action<IBrowse>("DocumentAndFolder");
        var children = await browse.GetChildrenAsync(connector.Context, connector.ConnectionSettings(), SignedIn, connector.ActionSettings(browse),
            invoices.Id, CancellationToken.None);

        Assert.Equal(StatusCodes.Success, children.Status);
        Assert.Equal("invoice-77.pdf", Assert.Single(children.Children!).Name);
    }

    [Fact]
    public async Task Browse_without_a_sign_in_or_with_a_refused_token_reports_unauthorised()
    {
        var invoices = _server.AddFolder("/Invoices");
        using var connector = new ServiceConnector(ConnectorType, "Dropbox");
        var browse = connector.Action<IBrowse>("DocumentAndFolder");

        // An empty ClientAuthorisation carries no access token at all.
        var anonymous = await browse.GetChildrenAsync(connector.Context, connector.ConnectionSettings(), new ClientAuthorisation(),
            connector.ActionSettings(browse), invoices.Id, CancellationToken.None);
        // A token the server was not started with is refused; both cases must map to Unauthorised.
        var refused = await browse.GetChildrenAsync(connector.Context, connector.ConnectionSettings(),
            new ClientAuthorisation { Type = InteractiveAuthorisationTypes.OAuth2, OAuth = new OAuth2ClientAuthorisation { AccessToken = "expired" } },
            connector.ActionSettings(browse), invoices.Id, CancellationToken.None);

        Assert.Equal(StatusCodes.Unauthorised, anonymous.Status);
        Assert.Equal(StatusCodes.Unauthorised, refused.Status);
    }
}
