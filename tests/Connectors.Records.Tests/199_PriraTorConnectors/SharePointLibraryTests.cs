using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.SharePoint2016.Library;
using PriraTor.Connectors.SharePoint2016.Library.Search;
using SharePointService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.SharePoint2016;

/// <summary>
/// The SharePoint 2016 library (199) that the SharePoint connector (101) drives, over the client object model stand-in
/// (stubs/Microsoft.SharePoint.Client) against the server stand-in (stubs/SharePointService): a document uploaded with a
/// field value is found again by a search on that field and by browsing its library. (101 itself does not compile yet.)
/// </summary>
public sealed class SharePointLibraryTests : IAsyncLifetime, IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("sharepoint").FullName;
    private SharePointServer _server = null!;

    public async Task InitializeAsync()
    {
        _server = await SharePointServer.StartAsync("clerk", "s3cret");
        _server.AddList("Documents", "Shared Documents", true, "Reference");
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose() => Directory.Delete(_folder, true);

    private SharePointClient Connect(string password) => ConnectionManager.Create(NullLogger.Instance,
        new ConnectionSettings { SiteUrl = _server.SiteUrl, Username = "clerk", Password = password, Domain = "", AuthenticationMethod = AuthenticationMethods.Default },
        new ClientContextFactory(NullLogger.Instance, null));

    [Fact]
    public void Uploaded_document_with_its_field_is_found_by_search_and_browse()
    {
        var document = Path.Combine(_folder, "invoice-42.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 42");

        using var client = Connect("s3cret");
        var uploaded = client.UploadDocument(document, _server.SiteUrl + "/Shared Documents/invoice-42.pdf",
            new UploadDocumentOptions { Fields = new[] { new MetadataField("Reference", "INV-42") } },
            DocumentUploadMethods.NewDocument, out var info, out var existing, out var error);

        Assert.True(uploaded, error);
        Assert.False(existing);
        var stored = _server.GetFile(_server.WebPath + "/Shared Documents/invoice-42.pdf");
        Assert.NotNull(stored);
        Assert.Equal("%PDF-1.4 invoice 42", System.Text.Encoding.UTF8.GetString(stored.Value.content));
        Assert.Equal("INV-42", stored.Value.fields["Reference"]);

        var filter = new GroupSearchFilter();
        filter.Items.Add(FieldSearchFilter.IsEqualTo("Reference", "INV-42"));
        var found = client.SearchForNodes(_server.SiteUrl, new[] { SPNodeType.File }, filter, 10);
        Assert.Equal("invoice-42.pdf", Assert.Single(found).ServerRelativeUrl.Split('/').Last());

        var other = new GroupSearchFilter();
        other.Items.Add(FieldSearchFilter.IsEqualTo("Reference", "INV-43"));
        Assert.Empty(client.SearchForNodes(_server.SiteUrl, new[] { SPNodeType.File }, other, 10));

        var nodes = new SPObservableCollection<SPNode>();
        client.GetSubNodes(_server.SiteUrl + "/Shared Documents", new[] { SPNodeType.FILE, SPNodeType.FOLDER }, nodes);
        Assert.Contains(nodes, node => node.Type == SPNodeType.FILE && node.ServerRelativeUrl.EndsWith("/invoice-42.pdf"));
    }

    [Fact]
    public void Wrong_password_gets_the_library_logon_denied_error()
    {
        var e = Assert.Throws<ConnectionException>(() => Connect("wrong"));
        Assert.Equal(StatusCodes.LogonDenied, e.StatusCode);
    }
}
