/*
 * Tests the connector's service side, loaded through its manifest, against an in-process ECM
 * server with basic authentication. Upload sends plain fields plus one typed catalogue field into
 * the server's fixed folder, then each test checks the result through the server's document list
 * or the ObjectSearch action. Searching takes two steps: GetSearchTypesAsync returns the search
 * type and its field ids, and SearchNodesAsync queries by those ids. The last test shows that a
 * malformed server URL is rejected before anything is stored.
 */
using Connectors.Tests.Shared;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.ConnectorHost.Client;
using Stubs.ObjectiveEcmService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.ObjectiveWebTalkPlus;

/// <summary>
/// The Objective WebTalk Plus connector's service side, loaded through its manifest: a document uploaded with a
/// catalogue field to the stand-in ECM server (stubs/ObjectiveEcmService) is found again by the object search.
/// </summary>
public sealed class ObjectiveWebTalkPlusTests : IAsyncLifetime, IDisposable
{
    private const string CONNECTOR_ID = "Objective.WebTalkPlus";
    private readonly string _folder = Directory.CreateTempSubdirectory("objectivewtp").FullName;
    /// <summary>
    /// ObjectIdentifiers is passed only as a type from the connector's assembly; the manifest is
    /// found through it.
    /// </summary>
    private readonly ServiceConnector _connector = new(typeof(PriraTor.Connectors.ObjectiveWebTalkPlus.ObjectIdentifiers), CONNECTOR_ID);
    private ObjectiveEcmServer _server = null!;

    /// <summary>
    /// The user and password given here must match the basic-authentication settings that
    /// Connection sends.
    /// </summary>
    public async Task InitializeAsync() => _server = await ObjectiveEcmServer.StartAsync("clerk", "s3cret");

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    private PriraTor.Connectors.Sdk.Service.ISettings Connection(string server_url) => _connector.ConnectionSettings(
        ("ServerUrl", server_url), ("AuthenticationType", "Basic"), ("Username", "clerk"), ("Password", "s3cret"));

    private async Task<PriraTor.Connectors.Sdk.Service.ActionResult> Upload(PriraTor.Connectors.Sdk.Service.ISettings connection, DocumentReferences references)
    {
        var document = Path.Combine(_folder, "rates-notice.pdf");
        File.WriteAllText(document, "%PDF-1.4 rates notice");
        // The first array holds plain fields; the second holds catalogue fields with a type. The
        // parent folder value is a name followed by "-obj$ID" and the server's folder id.
        var fields = ServiceFieldSets.Of(
            [("Name", "Rates notice 2026"), ("Document Type", "document"), ("Parent Folder", "Rates-obj$ID" + ObjectiveEcmServer.FOLDER_ID)],
            [($"{ObjectiveEcmServer.CATALOGUE_NAME}||Reference", "R-2026-042", "String")]);
        var upload = _connector.Action<IUpload>("DocumentUpload");
        return await upload.UploadDocumentAsync(_connector.Context, connection, new ClientAuthorisation(), _connector.ActionSettings(upload),
            fields, document, string.Empty, references, CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_stored_with_its_fields_and_found_by_the_object_search()
    {
        var references = new DocumentReferences();

        var result = await Upload(Connection(_server.ServerUrl), references);

        Assert.True(result.Status == StatusCodes.Success, string.Join("; ", result.Errors ?? []));
        var stored = Assert.Single(_server.Documents);
        // The server stores the catalogue value under the field id tA1 rather than under its name.
        Assert.Equal(("Rates notice 2026", ObjectiveEcmServer.FOLDER_ID, "rates-notice.pdf", "%PDF-1.4 rates notice", "R-2026-042"),
            (stored.Name, stored.ParentId, stored.FileName, System.Text.Encoding.UTF8.GetString(stored.Content), stored.Fields["tA1"]));
        // The reference carries the server's object id.
        Assert.Equal(stored.Id, references.First().InternalValue);

        var search = _connector.Action<ISearch>("ObjectSearch");
        // Types and search share these settings, which limit results to documents and at most 50
        // hits.
        var search_settings = _connector.ActionSettings(search, ("ObjectTypes", "document"), ("MaxResults", "50"));
        var types = await search.GetSearchTypesAsync(_connector.Context, Connection(_server.ServerUrl), new ClientAuthorisation(), search_settings, CancellationToken.None);
        Assert.True(types.Status == StatusCodes.Success, string.Join("; ", types.Errors ?? []));
        // There is exactly one search type, and its fields include tA1, the id used in the filters
        // below.
        var type = Assert.Single(types.SearchTypes!);
        Assert.Contains(type.Fields, field => field.Id == "tA1");

        var found = await search.SearchNodesAsync(_connector.Context, Connection(_server.ServerUrl), new ClientAuthorisation(), search_settings,
            new SearchQuery(type.Id!, LogicalOperators.And, [new SearchFilter("tA1", FilterOperators.IsExact, "R-2026-042")]), null, CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join("; ", found.Errors ?? []));
        var node = Assert.Single(found.Nodes!);
        // In the hit's properties, the catalogue value is keyed with a single bar, unlike the
        // double bar in the upload field name.
        Assert.Equal(("Rates notice 2026", stored.Id, "R-2026-042"), (node.Name, node.Properties["ObjectId"], node.Properties["Records|Reference"]));
        // An exact filter on a value that was never stored returns no nodes.
        var none = await search.SearchNodesAsync(_connector.Context, Connection(_server.ServerUrl), new ClientAuthorisation(), search_settings,
            new SearchQuery(type.Id!, LogicalOperators.And, [new SearchFilter("tA1", FilterOperators.IsExact, "R-2026-043")]), null, CancellationToken.None);
        Assert.Empty(none.Nodes!);
    }

    [Fact]
    public async Task A_hit_with_a_field_value_that_the_catalogue_has_no_view_of_is_still_found()
    {
        Assert.Equal(StatusCodes.Success, (await Upload(Connection(_server.ServerUrl), new DocumentReferences())).Status);
        // A second field, tA9, is set straight on the stored document; the catalogue has no view
        // of it.
        Assert.Single(_server.Documents).Fields["tA9"] = "no view";

        var search = _connector.Action<ISearch>("ObjectSearch");
        var search_settings = _connector.ActionSettings(search, ("ObjectTypes", "document"), ("MaxResults", "50"));
        var types = await search.GetSearchTypesAsync(_connector.Context, Connection(_server.ServerUrl), new ClientAuthorisation(), search_settings, CancellationToken.None);
        var found = await search.SearchNodesAsync(_connector.Context, Connection(_server.ServerUrl), new ClientAuthorisation(), search_settings,
            new SearchQuery(types.SearchTypes!.Single().Id!, LogicalOperators.And, [new SearchFilter("tA1", FilterOperators.IsExact, "R-2026-042")]), null, CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join("; ", found.Errors ?? []));
        // The hit is returned with its Reference value despite the extra unviewed field.
        Assert.Equal("R-2026-042", Assert.Single(found.Nodes!).Properties["Records|Reference"]);
    }

    [Fact]
    public async Task A_server_url_that_is_no_url_gets_the_connectors_own_error()
    {
        // The text has a space and no scheme, so it is not a valid URL.
        var result = await Upload(Connection("objective server"), new DocumentReferences());

        Assert.Equal((StatusCodes.Error, "Server URL value 'objective server' is not a valid URL"), (result.Status, Assert.Single(result.Errors!)));
        // The URL check fails before anything is sent, so the server holds no document.
        Assert.Empty(_server.Documents);
    }
}
