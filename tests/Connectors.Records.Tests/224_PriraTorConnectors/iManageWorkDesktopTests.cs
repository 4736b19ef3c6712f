using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Stubs.iManageWorkService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.iManageWorkDesktop;

/// <summary>
/// The iManage Work desktop connector's service side (224 over the REST client 227), loaded through its manifest: a
/// document uploaded with its profile fields to a folder of the stand-in REST API (stubs/iManageWorkService) with the
/// user's token is filed with them and found again by the document search; a malformed Service URL gets the
/// connector's own error.
/// </summary>
public sealed class iManageWorkDesktopTests : IAsyncLifetime, IDisposable
{
    private const string CONNECTOR_ID = "iManage.Work.Rest";
    private const string ACCESS_TOKEN = "imanage-desktop-token";
    private readonly string _folder = Directory.CreateTempSubdirectory("imanage-desktop-").FullName;
    private readonly ServiceConnector _connector = new(typeof(PriraTor.Connectors.iManageWork.Client.Connector), CONNECTOR_ID);
    private iManageWorkServer _server = null!;

    public async Task InitializeAsync() => _server = await iManageWorkServer.StartAsync("cust-7", "ACTIVE", ACCESS_TOKEN);

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    private PriraTor.Connectors.Sdk.Service.ISettings Connection(string service_url) => _connector.ConnectionSettings(
        ("ConnectorVersion", "V2"), ("SERVICE_URL", service_url), ("AuthenticationType", "OAuth"), ("CustomerId", "cust-7"),
        ("LibraryId", "ACTIVE"), ("AccessLevel", "user"), ("AuthorisationType", "Implicit"));

    private static ClientAuthorisation User() =>
        new() { Type = InteractiveAuthorisationTypes.OAuth2, OAuth = new OAuth2ClientAuthorisation { AccessToken = ACCESS_TOKEN } };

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
        Assert.Equal(("Letter 7 to Hill & Co", "clerk", "C-100"),
            ((string?)stored.Profile["name"], (string?)stored.Profile["author"], (string?)stored.Profile["custom1"]));

        var search = _connector.Action<ISearch>("Document");
        var query = new SearchQuery("Documents", LogicalOperators.And, [new SearchFilter("Name", FilterOperators.Contains, "letter 7")]);
        var found = await search.SearchNodesAsync(_connector.Context, Connection(_server.ServiceUrl), User(),
            _connector.ActionSettings(search), query, "", CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join(';', found.Errors ?? []));
        var node = Assert.Single(found.Nodes!);
        Assert.Equal(("Letter 7 to Hill & Co", false), (node.Name, node.IsContainer));
    }

    [Fact]
    public async Task A_malformed_service_url_gets_the_connectors_error_and_nothing_is_filed()
    {
        var folder = _server.AddFolder("Correspondence", "clerk");

        var result = await Upload("not a url", folder.Id);

        Assert.Equal(StatusCodes.Error, result.Status);
        Assert.Equal("Service URL is not formatted correctly: Value=not a url", Assert.Single(result.Errors!));
        Assert.Empty(_server.Documents);
    }
}
