using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.Connectors.SharePointOnline.Client.Search;
using SharePointService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.SharePointOnline;

/// <summary>
/// The SharePoint Online library (168) signed in with an OAuth token handed in by the test (the Online sign-in is not
/// rebuilt): a document uploaded with a field value to the stand-in server (stubs/SharePointService) is stored with it
/// and found again by the library's keyword search; a token the site refuses gets the library's wrong-credentials error.
/// </summary>
public sealed class SharePointOnlineClientTests : IAsyncLifetime
{
    private SharePointServer _server = null!;

    public async Task InitializeAsync()
    {
        _server = await SharePointServer.StartAsync("clerk", "s3cret");
        _server.AccessToken = "token-42";
        _server.AddList("Documents", "Shared Documents", true, "Reference");
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    private sealed class HandedInToken(string token) : IOAuthAuthenticationHandler
    {
        public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token = default) => Task.FromResult(token);
        public bool CanBeInvalidated => false;
        public Task InvalidateAsync(CancellationToken cancellation_token = default) => Task.CompletedTask;
    }

    private SharePointClient Connect(string token) => ConnectionManager.Create(NullLogger.Instance,
        new ConnectionSettings { SiteUrl = _server.SiteUrl, AuthenticationMethod = AuthenticationMethods.OAuth },
        new ClientContextFactory(NullLogger.Instance, new HandedInToken(token)));

    [Fact]
    public void Uploaded_document_is_stored_with_its_field_and_found_by_keyword_search()
    {
        using var client = Connect("token-42");
        using var content = new MemoryStream("%PDF-1.4 invoice 42"u8.ToArray());
        var options = new UploadDocumentOptions { Fields = [new MetadataField("Reference", "INV-42")] };

        var uploaded = client.UploadDocument(new FileContent("invoice-42.pdf", content.Length, content),
            _server.SiteUrl + "/Shared Documents/invoice-42.pdf", options, DocumentUploadMethods.NewDocument,
            out _, out _, out var error);

        Assert.True(uploaded, error);
        var stored = _server.GetFile(_server.WebPath + "/Shared Documents/invoice-42.pdf");
        Assert.NotNull(stored);
        Assert.Equal("%PDF-1.4 invoice 42", System.Text.Encoding.UTF8.GetString(stored.Value.content));
        Assert.Equal("INV-42", stored.Value.fields["Reference"]);

        var filter = new GroupSearchFilter { Operator = LogicalOperators.And };
        filter.Items.Add(FieldSearchFilter.StartsWith(SearchFields.Name, "invoice-4"));
        var found = client.SearchForNodes(_server.SiteUrl + "/Shared Documents", [SpNodeType.File, SpNodeType.Folder], filter, 10);

        var node = Assert.Single(found);
        Assert.Equal((_server.SiteUrl + "/Shared Documents/invoice-42.pdf", "invoice-42.pdf", SpNodeType.File), (node.Url, node.Name, node.Type));
    }

    [Fact]
    public void A_token_the_site_refuses_gets_the_wrong_credentials_error()
    {
        var error = Assert.Throws<ConnectionException>(() => Connect("expired"));

        Assert.Equal(StatusCodes.ErrorWrongCredentials, error.StatusCode);
    }
}
