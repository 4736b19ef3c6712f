/*
 * Tests the connector's service side, loaded through its manifest, against an in-process site
 * server. InitializeAsync sets the single access token the server accepts and adds a document
 * library with a Reference column. Upload puts one PDF-like file into that library with a
 * Reference value plus any extra fields, using an OAuth token passed in a ClientAuthorisation. The
 * tests then read the file back by server path, search for it, file it inside a document set, and
 * check the failure statuses for a later failing step, a missing token and a refused token.
 */
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using SharePointService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.SharePointOnline;

/// <summary>
/// The SharePoint Online connector's service side (162 over its library 168), loaded through its manifest and signed
/// in with an OAuth token the test hands in (the Online sign-in itself is not rebuilt): a document uploaded with a
/// field value to the stand-in server (stubs/SharePointService) is stored with that value and found again by a search.
/// </summary>
public sealed class SharePointOnlineTests : IAsyncLifetime, IDisposable
{
    private const string CONNECTOR_ID = "Microsoft.SharePoint.Online";
    private readonly string _folder = Directory.CreateTempSubdirectory("sharepointonline").FullName;
    /// <summary>
    /// AzureAppRegistration is passed only as a type from the connector's assembly, used to load
    /// the manifest.
    /// </summary>
    private readonly ServiceConnector _connector = new(typeof(PriraTor.Connectors.SharePointOnline.Authentication.AzureAppRegistration), CONNECTOR_ID);
    private SharePointServer _server = null!;

    public async Task InitializeAsync()
    {
        _server = await SharePointServer.StartAsync("clerk", "s3cret");
        // Only this value is accepted; the "expired" token test relies on any other value being
        // refused.
        _server.AccessToken = "token-42";
        // The library has a Reference column but no retention label column, which the failed-step
        // test depends on.
        _server.AddList("Documents", "Shared Documents", true, "Reference");
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// The connection settings only choose OAuth; the token itself travels in the
    /// ClientAuthorisation from Token.
    /// </summary>
    private PriraTor.Connectors.Sdk.Service.ISettings Connection() => _connector.ConnectionSettings(
        ("SiteUrl", _server.SiteUrl), ("AuthenticationMethod", "OAuth"), ("OAuthRegistration", "Inbuilt"), ("GrantType", "Authorization Code"));

    /// <summary>
    /// A null access token reaches the connector as a missing token, which gives its authorisation
    /// error.
    /// </summary>
    private static ClientAuthorisation Token(string? access_token) => new() { OAuth = new OAuth2ClientAuthorisation { AccessToken = access_token } };

    /// <summary>
    /// Extra fields are appended after Folder and Reference, so a test can add a document set or a
    /// retention label.
    /// </summary>
    private async Task<PriraTor.Connectors.Sdk.Service.ActionResult> Upload(ClientAuthorisation authorisation, params (string Name, string Value)[] other_fields)
    {
        var document = Path.Combine(_folder, "invoice-42.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 42");
        var fields = ServiceFieldSets.Of([("Folder", "Shared Documents"), ("Reference", "INV-42"), .. other_fields]);
        var upload = _connector.Action<IUpload>("UploadDocument");
        return await upload.UploadDocumentAsync(_connector.Context, Connection(), authorisation, _connector.ActionSettings(upload),
            fields, document, string.Empty, new DocumentReferences(), CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_stored_with_its_field_and_found_by_search()
    {
        var result = await Upload(Token("token-42"));

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        // Files are looked up by server path, which is the web path plus library and file name.
        // The result is a nullable tuple of content and fields.
        var stored = _server.GetFile(_server.WebPath + "/Shared Documents/invoice-42.pdf");
        Assert.NotNull(stored);
        Assert.Equal("%PDF-1.4 invoice 42", System.Text.Encoding.UTF8.GetString(stored.Value.content));
        Assert.Equal("INV-42", stored.Value.fields["Reference"]);

        var search = _connector.Action<ISearch>("DocumentAndFolder");
        // StartsWith "invoice-4" matches the uploaded invoice-42.pdf.
        var query = new SearchQuery("Files", LogicalOperators.And, [new SearchFilter("Name", FilterOperators.StartsWith, "invoice-4")]);
        var found = await search.SearchNodesAsync(_connector.Context, Connection(), Token("token-42"),
            _connector.ActionSettings(search, ("SearchType", "Files"), ("MaxResults", "10")), query, _server.SiteUrl + "/Shared Documents", CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join(';', found.Errors ?? []));
        var node = Assert.Single(found.Nodes!);
        // The node id is the file's full site URL, and a file is not a container.
        Assert.Equal((_server.SiteUrl + "/Shared Documents/invoice-42.pdf", false), (node.Id, node.IsContainer));
    }

    [Fact]
    public async Task A_document_set_gets_the_document_inside_it()
    {
        // DocumentSet names a folder to create in the library, and the file is stored inside it
        // rather than at the library root.
        var result = await Upload(Token("token-42"), ("DocumentSet", "Case 42"), ("Document Set Content Type", "Document"));

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        Assert.NotNull(_server.GetFile(_server.WebPath + "/Shared Documents/Case 42/invoice-42.pdf"));
        Assert.Null(_server.GetFile(_server.WebPath + "/Shared Documents/invoice-42.pdf"));
    }

    [Fact]
    public async Task A_failed_step_after_a_new_version_keeps_the_existing_document()
    {
        Assert.True((await Upload(Token("token-42"))).Status == StatusCodes.Success);

        // The library has no retention label column, so applying the label fails after the upload.
        var result = await Upload(Token("token-42"), ("Retention Label", "Keep"));

        Assert.NotEqual(StatusCodes.Success, result.Status);
        // Even though the upload reports failure, the file from the first upload is still there.
        Assert.NotNull(_server.GetFile(_server.WebPath + "/Shared Documents/invoice-42.pdf"));
    }

    [Fact]
    public async Task Upload_without_a_token_gets_the_connectors_authorisation_error()
    {
        var result = await Upload(Token(null));

        // Errors?.Single() also requires exactly one message. Nothing is stored without a token.
        Assert.Equal((StatusCodes.BadUserAuthorisation, "Client requires OAuth authorisation"), (result.Status, result.Errors?.Single()));
        Assert.Null(_server.GetFile(_server.WebPath + "/Shared Documents/invoice-42.pdf"));
    }

    [Fact]
    public async Task A_token_the_site_refuses_gets_the_wrong_credentials_status()
    {
        // Any token other than the one set in InitializeAsync is refused by the server.
        var result = await Upload(Token("expired"));

        Assert.Equal(StatusCodes.ErrorWrongCredentials, result.Status);
        Assert.Null(_server.GetFile(_server.WebPath + "/Shared Documents/invoice-42.pdf"));
    }
}
