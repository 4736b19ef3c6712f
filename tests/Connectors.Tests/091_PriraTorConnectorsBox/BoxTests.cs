/*
 * Runs the Box connector's upload and browse actions against a local Box server that is started
 * for each test, then checks what that server holds. InitializeAsync starts the server with the
 * one token it accepts. Only then does it point BOX_API_BASE_ADDRESS at the server's BaseUrl,
 * because that address exists only once the server is up. DisposeAsync clears the variable and
 * stops the server. The variable is process-wide, and tests in one xUnit collection run one at a
 * time. Each test builds its own ServiceConnector and writes its document into a fresh temp
 * folder.
 */
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Stubs.BoxService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Tests.Box;

/// <summary>
/// The Box connector's service side, loaded through its manifest, against the Box stand-in (stubs/BoxService) on
/// 127.0.0.1: the stubbed Box SDK (stubs/Box.V2) takes the stand-in's address from BOX_API_BASE_ADDRESS. (The client
/// side's output action loads the WPF browse-window settings, which need the Windows desktop runtime.)
/// </summary>
[Collection(nameof(BoxTests))]
public sealed class BoxTests : IAsyncLifetime, IDisposable
{
    private const string TOKEN = "box-test-token";
    /// <summary>
    /// Loaded by name with throwOnError true, so a missing connector assembly or type fails the
    /// class's static setup instead of yielding null.
    /// </summary>
    private static readonly Type ClientConnectorType =
        Type.GetType("PriraTor.Connectors.Box.Client.Connector, PriraTor.Connectors.Box", true)!;
    private readonly string _folder = Directory.CreateTempSubdirectory("box").FullName;
    /// <summary>
    /// Carries the same token the server was started with, so the server accepts its requests; the
    /// browse test contrasts it with an empty ClientAuthorisation.
    /// </summary>
    private static readonly ClientAuthorisation SignedIn =
        new() { Type = InteractiveAuthorisationTypes.OAuth2, OAuth = new OAuth2ClientAuthorisation { AccessToken = TOKEN } };
    private BoxServer _server = null!;

    public async Task InitializeAsync()
    {
        // The server must start before the variable is set, since BaseUrl is only known once it
        // listens.
        _server = await BoxServer.StartAsync(TOKEN);
        Environment.SetEnvironmentVariable("BOX_API_BASE_ADDRESS", _server.BaseUrl);
    }

    public async Task DisposeAsync()
    {
        Environment.SetEnvironmentVariable("BOX_API_BASE_ADDRESS", null);
        await _server.DisposeAsync();
    }

    /// <summary>
    /// Recursive delete, because tests leave their documents in the temp folder.
    /// </summary>
    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public async Task Upload_stores_the_document_in_a_sub_folder_it_creates_and_references_its_id()
    {
        var invoices = _server.AddFolder("Invoices");
        var document = Path.Combine(_folder, "scan-0042.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 42");

        using var connector = new ServiceConnector(ClientConnectorType, "Box");
        var upload = connector.Action<IUpload>("UploadDocument");
        var references = new DocumentReferences();
        // CreateMissingFolders set to true lets the upload create the named sub folder under
        // Invoices. The stored name is the Name field plus the document's extension: "invoice-42"
        // becomes "invoice-42.pdf", as asserted below. An empty Metadata Type keeps this a plain
        // upload with no metadata.
        var result = await upload.UploadDocumentAsync(connector.Context, connector.ConnectionSettings(), SignedIn,
            connector.ActionSettings(upload, ("CreateMissingFolders", "true")),
            ServiceFieldSets.Of(("Folder", invoices.Id), ("Sub Folder Name", "2026"), ("Name", "invoice-42"), ("Metadata Type", "")),
            document, string.Empty, references, CancellationToken.None);

        // On failure the connector's errors become the assertion message; the ?? [] guards a null
        // error list.
        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        // Exactly one folder has Invoices as its parent, so the sub folder was created once and
        // the file was not put in Invoices itself.
        var sub_folder = Assert.Single(_server.Items, item => item.Type == "folder" && item.ParentId == invoices.Id);
        Assert.Equal("2026", sub_folder.Name);
        var stored = Assert.Single(_server.Items, item => item.Type == "file");
        Assert.Equal(("invoice-42.pdf", sub_folder.Id), (stored.Name, stored.ParentId));
        Assert.Equal("%PDF-1.4 invoice 42", System.Text.Encoding.UTF8.GetString(stored.Content));
        // The upload adds exactly one document reference, and its InternalValue is the server's id
        // for the stored file.
        Assert.Equal(stored.Id, Assert.Single(references).InternalValue);
    }

    [Fact]
    public async Task Upload_with_a_metadata_type_stores_the_metadata_and_references_the_file()
    {
        var invoices = _server.AddFolder("Invoices");
        var document = Path.Combine(_folder, "scan-0043.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 43");

        using var connector = new ServiceConnector(ClientConnectorType, "Box");
        var upload = connector.Action<IUpload>("UploadDocument");
        var references = new DocumentReferences();
        // No CreateMissingFolders and an empty sub folder name this time. The
        // "Mixins:invoiceData:number" key supplies the number field of the invoiceData metadata
        // type chosen by Metadata Type, and its value is read back from the stored file below.
        var result = await upload.UploadDocumentAsync(connector.Context, connector.ConnectionSettings(), SignedIn,
            connector.ActionSettings(upload),
            ServiceFieldSets.Of(("Folder", invoices.Id), ("Sub Folder Name", ""), ("Name", "invoice-43"), ("Metadata Type", "invoiceData"),
                ("Mixins:invoiceData:number", "INV-43")),
            document, string.Empty, references, CancellationToken.None);

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        var stored = Assert.Single(_server.Items, item => item.Type == "file");
        Assert.Equal("INV-43", (string?)stored.Metadata["invoiceData"]["number"]);
        Assert.Equal(stored.Id, Assert.Single(references).InternalValue);
    }

    [Fact]
    public async Task Service_browse_lists_a_folder_and_asks_for_sign_in_without_a_token()
    {
        var invoices = _server.AddFolder("Invoices");
        _server.AddFile("invoice-7.pdf", [1, 2, 3], invoices.Id);

        using var connector = new ServiceConnector(ClientConnectorType, "Box");
        var browse = connector.Action<IBrowse>("DocumentAndFolder");
        var connection = connector.ConnectionSettings();
        var settings = connector.ActionSettings(browse);

        // Lists the children of the Invoices folder by its id with a token the server accepts.
        var children = await browse.GetChildrenAsync(connector.Context, connection, SignedIn, settings, invoices.Id, CancellationToken.None);

        Assert.Equal(StatusCodes.Success, children.Status);
        Assert.Equal("invoice-7.pdf", Assert.Single(children.Children!).Name);

        // An empty ClientAuthorisation carries no token, and the action reports Unauthorised in
        // its status instead of throwing.
        var anonymous = await browse.GetChildrenAsync(connector.Context, connection, new ClientAuthorisation(), settings, invoices.Id, CancellationToken.None);
        Assert.Equal(StatusCodes.Unauthorised, anonymous.Status);
    }
}
