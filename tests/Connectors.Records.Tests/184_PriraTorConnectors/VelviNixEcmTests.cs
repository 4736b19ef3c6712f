/*
 * Runs the connector's service-side upload and document search, and its client-side object lookup,
 * against a local test repository server that is started again for each test. InitializeAsync
 * starts the server with repository "records" and the clerk's credentials, and Connection repeats
 * those values, so a test changes only the one setting it probes. Upload writes a small PDF-like
 * file into a per-instance temp folder and sends it with built-in and user fields. The tests then
 * read the server's Documents list to see what arrived. Dispose releases the connector and deletes
 * the folder, while DisposeAsync stops the server.
 */
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Stubs.VelviNixEcmService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.VelviNixEcm;

/// <summary>
/// The VelviNix ECM connector's service side, loaded through its manifest: a document uploaded with its fields to the
/// stand-in CMIS server (stubs/VelviNixEcmService) is found again by the document search.
/// </summary>
public sealed class VelviNixEcmTests : IAsyncLifetime, IDisposable
{
    private const string CONNECTOR_ID = "VelviNix.Ecm.Cmis";
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own temp folder; Dispose
    /// deletes it recursively.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("velvinixecm").FullName;
    private readonly ServiceConnector _connector = new(typeof(PriraTor.Connectors.VelviNix.Ecm.Service.CmisConnector), CONNECTOR_ID);
    /// <summary>
    /// Assigned in InitializeAsync, which xUnit runs before each test, hence the null-forgiving
    /// initialiser.
    /// </summary>
    private VelviNixEcmServer _server = null!;

    public async Task InitializeAsync() => _server = await VelviNixEcmServer.StartAsync("records", "clerk", "s3cret");

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// The defaults match the credentials the server was started with; passing another password or
    /// method produces the failure cases in the second test.
    /// </summary>
    private PriraTor.Connectors.Sdk.Service.ISettings Connection(string password = "s3cret", string method = "Default") => _connector.ConnectionSettings(
        ("Server", _server.ServerUrl), ("Repository", "records"), ("AuthenticationMethod", method), ("Username", "clerk"), ("Password", password));

    private async Task<PriraTor.Connectors.Sdk.Service.ActionResult> Upload(PriraTor.Connectors.Sdk.Service.ISettings connection, DocumentReferences references)
    {
        var document = Path.Combine(_folder, "rates-notice.pdf");
        File.WriteAllText(document, "%PDF-1.4 rates notice");
        // Built-in fields come first and user fields second, the latter with a type. The author
        // value is a placeholder that the test expects the connector to replace with the signed-in
        // user name, clerk.
        var fields = ServiceFieldSets.Of(
            [("Precis", "Rates notice 2026"), ("Class Name", "Rates -obj$ID 14"), ("Author", "<<ECMUSERNAME>>"), ("Document Date", "2026-03-04")],
            [("Parcel No", "P-0042", "String")]);
        var upload = _connector.Action<IUpload>("UploadDocument");
        return await upload.UploadDocumentAsync(_connector.Context, connection, new ClientAuthorisation(), _connector.ActionSettings(upload),
            fields, document, string.Empty, references, CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_stored_with_its_fields_and_found_by_the_document_search()
    {
        var references = new DocumentReferences();

        var result = await Upload(Connection(), references);

        Assert.True(result.Status == StatusCodes.Success, string.Join("; ", result.Errors ?? []));
        // Assert.Single also proves that one upload creates exactly one document.
        var stored = Assert.Single(_server.Documents);
        Assert.Equal(("rates-notice.pdf", "%PDF-1.4 rates notice"), (stored.FileName, System.Text.Encoding.UTF8.GetString(stored.Content)));
        // The class name value carries more than its id, yet only 14 is expected on the server.
        // The user field "Parcel No" is expected as the property ParcelNo, without its space.
        Assert.Equal(("Rates notice 2026", "14", "clerk", "P-0042"),
            (stored.Properties["cmis:precis"], stored.Properties["cmis:classId"], stored.Properties["cmis:author"], stored.Properties["ParcelNo"]));
        // StartsWith, because the stored date may carry a time part after the day.
        Assert.StartsWith("2026-03-04", stored.Properties["cmis:documentDate"]);
        // The reference the connector fills in is the server's document id, as text.
        Assert.Equal(stored.DocumentId.ToString(), references.First().InternalValue);

        // The document search offers the document view's fields and finds the document by one of them.
        var search = _connector.Action<ISearch>("Document");
        var search_settings = _connector.ActionSettings(search);
        // The repository offers one document view, so exactly one search type is expected, and its
        // field list must include the uploaded user field.
        var types = await search.GetSearchTypesAsync(_connector.Context, Connection(), new ClientAuthorisation(), search_settings, CancellationToken.None);
        var type = Assert.Single(types.SearchTypes!);
        Assert.Contains(type.Fields, field => field.Id == "ParcelNo");

        // The two filters are joined with And, so the exact parcel number and a substring of the
        // precis must both match.
        var found = await search.SearchNodesAsync(_connector.Context, Connection(), new ClientAuthorisation(), search_settings,
            new SearchQuery(type.Id!, LogicalOperators.And, [new SearchFilter("ParcelNo", FilterOperators.Equals, "P-0042"), new SearchFilter("cmis:precis", FilterOperators.Contains, "notice")]),
            null, CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join("; ", found.Errors ?? []));
        var node = Assert.Single(found.Nodes!);
        Assert.Equal(("Rates notice 2026", stored.DocumentId.ToString()), (node.Name, node.Properties["cmis:documentId"]));
        // The same type and operator with a parcel number no document has, proving that the filter
        // narrows the result rather than returning everything.
        var none = await search.SearchNodesAsync(_connector.Context, Connection(), new ClientAuthorisation(), search_settings,
            new SearchQuery(type.Id!, LogicalOperators.And, [new SearchFilter("ParcelNo", FilterOperators.Equals, "P-0043")]), null, CancellationToken.None);
        Assert.Empty(none.Nodes!);
    }

    [Fact]
    public async Task Wrong_settings_get_the_connectors_own_errors()
    {
        // A wrong password: the server refuses the sign-in and nothing is stored.
        var refused = await Upload(Connection(password: "wrong"), new DocumentReferences());
        // The error is the connector's own message, and exactly one error is reported.
        Assert.Equal((StatusCodes.Unauthorised, "Invalid username or password."), (refused.Status, Assert.Single(refused.Errors!)));

        // An authentication method the connector does not know.
        var unknown = await Upload(Connection(method: "Kerberos"), new DocumentReferences());
        Assert.Equal((StatusCodes.GeneralError, "Authentication method Kerberos is not supported"), (unknown.Status, Assert.Single(unknown.Errors!)));
        // Checked once after both attempts: neither failed upload stored anything.
        Assert.Empty(_server.Documents);
    }

    [Fact]
    public async Task Object_lookup_reports_a_failed_lookup_query_as_an_error()
    {
        // The client-side connector is a different type from the service one but is loaded under
        // the same manifest id.
        using var client = new ManifestConnector(typeof(PriraTor.Connectors.VelviNix.Ecm.Client.CmisConnector), CONNECTOR_ID);
        var context = new ApplicationContext();
        var connection = Settings.Of(client.Instance.SettingDefinitions, context, ("Server", _server.ServerUrl), ("Repository", "records"),
            ("AuthenticationMethod", "Default"), ("Username", "clerk"), ("Password", "s3cret"));
        var lookup = client.Action<PriraTor.Connectors.Sdk.Client.Actions.IAsyncKfiBrowse>("ObjectLookup");

        // The server has no "Letters" view, so the query fails; an empty result would be a success here.
        var display_values = new List<string>();
        var result = await lookup.ShowBrowseDialogAsync(context, connection, Settings.Of(lookup.SettingDefinitions, context,
            ("LookupQuery", "SELECT * FROM Letters"), ("EmptyResultHandling", "Return Success"), ("ReturnField", "{1:cmis:precis}")), display_values, [], CancellationToken.None);

        // The failure reaches the user through the context's UserErrors, as exactly one message,
        // and no display value is added.
        Assert.Equal((PriraTor.Connectors.Sdk.Client.ActionResult.FAIL, "Lookup query failed."), (result, Assert.Single(context.UserErrors)));
        Assert.Empty(display_values);
    }
}
