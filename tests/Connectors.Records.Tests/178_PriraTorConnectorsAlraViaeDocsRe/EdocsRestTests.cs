/*
 * Tests the connector's service side, loaded through its manifest, against an in-process document
 * server that holds one library and one profile form. Upload writes a PDF-like file and sends the
 * connector's full set of built-in fields, many of them empty, naming the form. The tests then
 * check the stored profile and references, search by profile fields and by document number, and
 * check the errors for a wrong password and a missing library. The server's library name, user and
 * password must match those Connection sends.
 */
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Stubs.EdocsService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.EdocsRest;

/// <summary>
/// The eDocs REST connector's service side, loaded through its manifest: a document uploaded with its profile to the
/// stand-in (stubs/EdocsService, reached through 235's EdocsClient) is found again by the document search.
/// </summary>
public sealed class EdocsRestTests : IAsyncLifetime, IDisposable
{
    private const string CONNECTOR_ID = "AlraVia.eDocs.Rest";
    private readonly string _folder = Directory.CreateTempSubdirectory("edocs").FullName;
    private readonly ServiceConnector _connector = new(typeof(PriraTor.Connectors.AlraVia.eDocs.Rest.Service.Connector), CONNECTOR_ID);
    private EdocsServer _server = null!;

    public async Task InitializeAsync()
    {
        // The library, user and password given here must match the Library, UserId and default
        // Password in Connection.
        _server = await EdocsServer.StartAsync("DOCSOPEN", "clerk", "s3cret");
        // The form defines only four string fields, and these are the only ones that end up in the
        // stored profile.
        _server.AddForm("DEF_PROF", ("DOCNAME", "String"), ("APP_ID", "String"), ("AUTHOR_ID", "String"), ("TYPIST_ID", "String"));
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Only the password can be changed, so a login failure can be produced without touching the
    /// other settings.
    /// </summary>
    private PriraTor.Connectors.Sdk.Service.ISettings Connection(string password = "s3cret") => _connector.ConnectionSettings(
        ("ServiceUrl", _server.ServiceUrl), ("Library", "DOCSOPEN"), ("UserId", "clerk"), ("Password", password));

    private async Task<PriraTor.Connectors.Sdk.Service.ActionResult> Upload(PriraTor.Connectors.Sdk.Service.ISettings connection, DocumentReferences references)
    {
        var document = Path.Combine(_folder, "lease-42.pdf");
        File.WriteAllText(document, "%PDF-1.4 lease 42");
        // The connector's built-in fields, as the routing server hands them on (empty ones are not sent; no parent folder:
        // the connector files the document in "public").
        var fields = ServiceFieldSets.Of(("DOCNAME", "Lease 42"), ("APP_ID", "ACROBAT"), ("AUTHOR_ID", "HILL"), ("Document Trustees", ""),
            ("Parent Document Number", ""), ("Replace Parent Document Number", ""), ("Parent Folder Number", ""), ("PROFILE_FORM", "DEF_PROF"),
            ("STORAGE", ""), ("TYPIST_ID", "CLERK"), ("TYPE_ID", ""), ("VERSION_COMMENT", ""), ("Document Is Related To", ""));
        // The upload sends the fields, the file path and an empty ClientAuthorisation, since
        // sign-in uses the password settings.
        var upload = _connector.Action<IUpload>("UploadDocument");
        return await upload.UploadDocumentAsync(_connector.Context, connection, new ClientAuthorisation(), _connector.ActionSettings(upload),
            fields, document, string.Empty, references, CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_profiled_and_found_by_the_document_search()
    {
        var references = new DocumentReferences();

        var result = await Upload(Connection(), references);

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        var stored = Assert.Single(_server.Documents);
        // With no parent folder number given, the document is filed in the "public" folder.
        Assert.Equal(("lease-42.pdf", "%PDF-1.4 lease 42", "public", "DEF_PROF"),
            (stored.FileName, System.Text.Encoding.UTF8.GetString(stored.Content), stored.FolderId, stored.FormName));
        // The stored profile holds exactly the four non-empty form fields; the empty and non-form
        // fields are not stored.
        Assert.Equal(new Dictionary<string, string> { ["DOCNAME"] = "Lease 42", ["APP_ID"] = "ACROBAT", ["AUTHOR_ID"] = "HILL", ["TYPIST_ID"] = "CLERK" }, stored.Profile);
        // The upload adds two references in this order: the document number, then that number with
        // "1" appended as text. For example, number 12 would give "12" and "121".
        Assert.Equal([stored.Number, stored.Number + "1"], references.Select(reference => reference.InternalValue));

        var search = _connector.Action<ISearch>("SearchDocuments");
        var query = new SearchQuery();
        // This filter searches in lower case for the stored "Lease 42" and still finds it.
        query.Filters.Add(new SearchFilter("DOCNAME", FilterOperators.StartsWith, "lease"));
        // Both filters are added to the same query, and the document satisfies both.
        query.Filters.Add(new SearchFilter("AUTHOR_ID", FilterOperators.Eq, "HILL"));
        var found = await search.SearchNodesAsync(_connector.Context, Connection(), new ClientAuthorisation(), _connector.ActionSettings(search),
            query, string.Empty, CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join(';', found.Errors ?? []));
        var node = Assert.Single(found.Nodes!);
        // The node id is the document number, the name is DOCNAME, and profile values come back as
        // properties.
        Assert.Equal((stored.Number, "Lease 42", false, "HILL"), (node.Id, node.Name, node.IsContainer, node.Properties["AUTHOR_ID"]));
    }

    [Fact]
    public async Task Document_search_fills_the_document_number_column()
    {
        // The document is added straight to the server with a fixed number, so the DOCNUM filter
        // has a known value to match.
        _server.Documents.Add(new EdocsServer.StoredDocument
        {
            Number = "4711", FormName = "DEF_PROF", FolderId = "public", FileName = "minutes.pdf", Content = [],
            Profile = new() { ["DOCNAME"] = "Minutes", ["AUTHOR_ID"] = "HILL", ["TYPIST_ID"] = "CLERK" }
        });

        var search = _connector.Action<ISearch>("SearchDocuments");
        var query = new SearchQuery();
        query.Filters.Add(new SearchFilter("DOCNUM", FilterOperators.Eq, "4711"));
        var found = await search.SearchNodesAsync(_connector.Context, Connection(), new ClientAuthorisation(), _connector.ActionSettings(search),
            query, string.Empty, CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join(';', found.Errors ?? []));
        // The DOCNUM property is filled in on the hit.
        Assert.Equal("4711", Assert.Single(found.Nodes!).Properties["DOCNUM"]);
    }

    [Fact]
    public async Task Wrong_settings_get_the_connectors_own_errors()
    {
        // A wrong password: the server refuses the sign-in.
        var refused = await Upload(Connection(password: "wrong"), new DocumentReferences());
        // Only part of the message is checked, with Contains, together with the FailedLogin
        // status.
        Assert.Equal((StatusCodes.FailedLogin, true), (refused.Status, Assert.Single(refused.Errors!).Contains("Invalid user name or password")));

        // No library: refused before any call.
        var upload = _connector.Action<IUpload>("UploadDocument");
        // These settings leave out Library entirely, while the other settings are valid.
        var no_library = _connector.ConnectionSettings(("ServiceUrl", _server.ServiceUrl), ("UserId", "clerk"), ("Password", "s3cret"));
        // none.pdf is never written to disk; the only field sent is DOCNAME.
        var result = await upload.UploadDocumentAsync(_connector.Context, no_library, new ClientAuthorisation(), _connector.ActionSettings(upload),
            ServiceFieldSets.Of(("DOCNAME", "x")), Path.Combine(_folder, "none.pdf"), string.Empty, new DocumentReferences(), CancellationToken.None);
        // The missing library is reported as Failed with its own message, and the server receives
        // no document.
        Assert.Equal((StatusCodes.Failed, "Library name is required."), (result.Status, Assert.Single(result.Errors!)));
        Assert.Empty(_server.Documents);
    }
}
