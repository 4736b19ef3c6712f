/*
 * Drives the connector's service-side upload and browse against a local web services test server,
 * which is started again for each test with the clerk's credentials. Each test first adds a folder
 * and a category to the server, then calls Upload. Upload passes the folder id and the category id
 * inside field values, so the connector files into that folder and sets the category attribute.
 * The tests inspect the server's Nodes list directly and, on success, walk the browse from the top
 * level down to the folder to find the document.
 */
using Connectors.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.ConnectorHost.Client;
using Stubs.ContentServerCwsService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.ContentServerCws;

/// <summary>
/// The Content Server web services connector, loaded through its manifest, against the stand-in Content Web Services
/// (stubs/ContentServerCwsService): on the service side a document uploaded with a category value is found again by the
/// browse. The desktop connector's sign-in creates its Windows Forms logon prompt in the method every desktop action
/// runs, which can't load here.
/// </summary>
public sealed class ContentServerCwsTests : IAsyncLifetime, IDisposable
{
    private const string CONNECTOR_ID = "AlraVia.ContentServer";
    private readonly string _folder = Directory.CreateTempSubdirectory("contentservercws").FullName;
    private readonly ServiceConnector _connector = new(typeof(PriraTor.Connectors.AlraVia.ContentServer.Service.Connector), CONNECTOR_ID);
    private ContentServerCwsServer _server = null!;

    public async Task InitializeAsync() => _server = await ContentServerCwsServer.StartAsync("clerk", "s3cret");

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Only the password varies. The server address comes from the running server, so Connection
    /// can only be called after InitializeAsync.
    /// </summary>
    private PriraTor.Connectors.Sdk.Service.ISettings Connection(string password) => _connector.ConnectionSettings(
        ("ServerAddress", _server.ServerAddress), ("Username", "clerk"), ("Password", password),
        ("AuthenticationMode", "Credentials"), ("ServerVersion", "V10.5"));

    private async Task<PriraTor.Connectors.Sdk.Service.ActionResult> Upload(string password, long folder_id, long category_id, DocumentReferences references)
    {
        var document = Path.Combine(_folder, "rates-notice.pdf");
        File.WriteAllText(document, "%PDF-1.4 rates notice");
        // The folder is addressed as its id and the volume joined by "||", and the user field's
        // name carries the category id; with category id 5 the field would be named
        // "5::0::Reference".
        var fields = ServiceFieldSets.Of(
            [("Title", "Rates notice 2026"), ("Description", "Council rates"), ("Document/Folder", $"{folder_id}||{ContentServerCwsServer.VOLUME}")],
            [($"{category_id}::0::Reference", "R-2026-042", "String")]);
        var upload = _connector.Action<IUpload>("UploadDocument");
        return await upload.UploadDocumentAsync(_connector.Context, Connection(password), new ClientAuthorisation(), _connector.ActionSettings(upload),
            fields, document, string.Empty, references, CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_stored_with_its_category_value_and_found_by_the_browse()
    {
        var folder = _server.AddFolder("Rates");
        var category = _server.AddCategory("Records", "Reference");
        var references = new DocumentReferences();

        var result = await Upload("s3cret", folder.Id, category.Id, references);

        Assert.True(result.Status == StatusCodes.Success, string.Join("; ", result.Errors ?? []));
        // The filter picks out the document, because the folder the test added is also a node.
        var stored = _server.Nodes.Single(node => node.Type == "Document");
        // The description is expected as the node's comment, and the category value under
        // "Records|Reference", the category and attribute names joined by "|".
        Assert.Equal(("Rates notice 2026", folder.Id, "Council rates", "rates-notice.pdf", "%PDF-1.4 rates notice", "R-2026-042"),
            (stored.Name, stored.ParentId, stored.Comment, stored.FileName, System.Text.Encoding.UTF8.GetString(stored.Content), Assert.Single(stored.Attributes["Records|Reference"])));
        Assert.Equal(stored.Id.ToString(), references.First().InternalValue);

        var browse = _connector.Action<IBrowse>("BrowseDocumentsAndFolders");
        var browse_settings = _connector.ActionSettings(browse);
        // A null parent asks for the top level, which holds exactly one entry; the test's folder
        // sits under it.
        var root = await browse.GetChildrenAsync(_connector.Context, Connection("s3cret"), new ClientAuthorisation(), browse_settings, null, CancellationToken.None);
        Assert.True(root.Status == StatusCodes.Success, string.Join("; ", root.Errors ?? []));
        var workspace = Assert.Single(root.Children!);
        var folders = await browse.GetChildrenAsync(_connector.Context, Connection("s3cret"), new ClientAuthorisation(), browse_settings, workspace.Id, CancellationToken.None);
        var rates = Assert.Single(folders.Children!);
        Assert.Equal(("Rates", true), (rates.Name, rates.IsContainer));
        var documents = await browse.GetChildrenAsync(_connector.Context, Connection("s3cret"), new ClientAuthorisation(), browse_settings, rates.Id, CancellationToken.None);

        var found = Assert.Single(documents.Children!);
        // The browse reports the document id in the same "id||volume" form the upload used for the
        // folder, and the file type pdf for rates-notice.pdf.
        Assert.Equal(("Rates notice 2026", $"{stored.Id}||{ContentServerCwsServer.VOLUME}", "Document", "pdf"),
            (found.Name, found.Id, found.Properties["Type"], found.Properties["FileType"]));
    }

    [Fact]
    public async Task A_wrong_password_gets_the_connectors_own_error()
    {
        var folder = _server.AddFolder("Rates");
        var category = _server.AddCategory("Records", "Reference");

        var result = await Upload("wrong", folder.Id, category.Id, new DocumentReferences());

        // A refused sign-in comes back as Error, with the server's message wrapped in the
        // connector's "Connect failed" text.
        Assert.Equal((StatusCodes.Error, "Connect failed. Error = Invalid username/password specified."), (result.Status, Assert.Single(result.Errors!)));
        // The folder still exists, so the check looks only for document nodes.
        Assert.DoesNotContain(_server.Nodes, node => node.Type == "Document");
    }
}
