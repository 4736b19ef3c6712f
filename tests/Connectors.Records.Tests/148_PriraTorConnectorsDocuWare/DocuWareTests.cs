/*
 * Tests the connector's service side, loaded through its manifest, against an in-process document
 * server started with a user, password and organisation. Each test adds a cabinet with a dialog
 * and index fields. Upload writes a PDF-like file, sets every field to Text and calls
 * UploadDocument, optionally naming a parent document. The tests then check the stored index
 * values, the select-list lookup for text and date fields, a check-in of a new version and three
 * error results. Connection must carry the same organisation, user and password the server was
 * started with; only the password can be overridden.
 */
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Stubs.DocuWareService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.DocuWare;

/// <summary>
/// The DocuWare connector's service side, loaded through its manifest: a document uploaded with its index values to the
/// stand-in (stubs/DocuWareService, reached through the stand-in client stubs/DocuWare.Platform.ServerClient) is found
/// again by the select-list lookup of its cabinet's dialog field.
/// </summary>
public sealed class DocuWareTests : IAsyncLifetime, IDisposable
{
    private const string CONNECTOR_ID = "DocuWare";
    private readonly string _folder = Directory.CreateTempSubdirectory("docuware").FullName;
    private readonly ServiceConnector _connector = new(typeof(PriraTor.Connectors.DocuWare.Client.Connector), CONNECTOR_ID);
    private DocuWareServer _server = null!;

    /// <summary>
    /// The user, password and organisation given here must match those Connection sends, or sign-in
    /// fails as in the wrong-password case.
    /// </summary>
    public async Task InitializeAsync() => _server = await DocuWareServer.StartAsync("clerk", "s3cret", "PriraTor Ltd");

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Only the password is overridable, which the error test uses to get an Unauthorised status.
    /// </summary>
    private PriraTor.Connectors.Sdk.Service.ISettings Connection(string password = "s3cret") => _connector.ConnectionSettings(
        ("ServiceUrl", _server.ServiceUrl), ("Organisation", "PriraTor Ltd"), ("Username", "clerk"), ("Password", password));

    /// <summary>
    /// With an empty parent_document the upload creates a new document; a parent id makes it check
    /// in a new version of that document with the given content.
    /// </summary>
    private async Task<PriraTor.Connectors.Sdk.Service.ActionResult> Upload(PriraTor.Connectors.Sdk.Service.ISettings connection, DocumentReferences references,
        string parent_document = "", string content = "%PDF-1.4 letter 7")
    {
        // The file name is fixed, so the version test's second upload overwrites the first file on
        // disk before sending it.
        var document = Path.Combine(_folder, "letter-7.pdf");
        File.WriteAllText(document, content);
        // File Cabinet selects the cabinet by name and Parent Document picks between new document
        // and new version. SUBJECT and SENDER are the index values the cabinet must hold.
        var fields = ServiceFieldSets.Of(("File Cabinet", "Correspondence"), ("Parent Document", parent_document), ("SUBJECT", "Letter 7"), ("SENDER", "Hill & Co"));
        // The type each field was given: the connector's default (Text).
        foreach (var field in fields.Fields)
        {
            field.SelectedType = "Text";
        }
        var upload = _connector.Action<IUpload>("UploadDocument");
        // An empty ClientAuthorisation is passed because sign-in uses the password from the
        // connection settings.
        return await upload.UploadDocumentAsync(_connector.Context, connection, new ClientAuthorisation(), _connector.ActionSettings(upload),
            fields, document, string.Empty, references, CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_stored_with_its_index_values_and_found_by_the_select_list_lookup()
    {
        // DOCDATE is defined as a Date field but is never sent by Upload, so only two index values
        // are stored.
        _server.AddCabinet("Correspondence", "Store", new DocuWareServer.Field("SUBJECT"), new DocuWareServer.Field("SENDER"), new DocuWareServer.Field("DOCDATE", "Date"));
        var references = new DocumentReferences();

        var result = await Upload(Connection(), references);

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        var stored = Assert.Single(_server.Documents);
        Assert.Equal(("letter-7.pdf", "%PDF-1.4 letter 7"), (stored.FileName, System.Text.Encoding.UTF8.GetString(stored.Content)));
        // Only SUBJECT and SENDER become index values; File Cabinet and Parent Document are not
        // stored as fields.
        Assert.Equal(new Dictionary<string, string?> { ["SUBJECT"] = "Letter 7", ["SENDER"] = "Hill & Co" }, stored.Fields);
        // The reference holds the numeric document id as a string.
        Assert.Equal(stored.Id.ToString(), Assert.Single(references).InternalValue);

        var lookup = _connector.Action<ILookup>("SelectListLookup");
        // The cabinet is named in lower case here although it was added capitalised, and the
        // lookup still succeeds.
        var values = await lookup.LookupValuesAsync(_connector.Context, Connection(), new ClientAuthorisation(),
            _connector.ActionSettings(lookup, ("FileCabinet", "correspondence"), ("FileCabinetDialog", "Store"), ("FileCabinetField", "SUBJECT")), CancellationToken.None);

        Assert.True(values.Status == StatusCodes.Success, string.Join(';', values.Errors ?? []));
        Assert.Equal(["Letter 7"], values.Values!.Select(value => value.Name));
    }

    [Fact]
    public async Task Select_list_lookup_of_a_date_field_lists_its_stored_dates()
    {
        var cabinet = _server.AddCabinet("Correspondence", "Store", new DocuWareServer.Field("SUBJECT"), new DocuWareServer.Field("DOCDATE", "Date"));
        // A document stored earlier with its date.
        _server.Documents.Add(new DocuWareServer.StoredDocument
        {
            Id = 1, CabinetId = cabinet.Id, FileName = "letter-7.pdf", Content = [],
            Fields = new(StringComparer.OrdinalIgnoreCase) { ["SUBJECT"] = "Letter 7", ["DOCDATE"] = "2024-03-05" }
        });

        var lookup = _connector.Action<ILookup>("SelectListLookup");
        var values = await lookup.LookupValuesAsync(_connector.Context, Connection(), new ClientAuthorisation(),
            _connector.ActionSettings(lookup, ("FileCabinet", "Correspondence"), ("FileCabinetDialog", "Store"), ("FileCabinetField", "DOCDATE")), CancellationToken.None);

        Assert.True(values.Status == StatusCodes.Success, string.Join(';', values.Errors ?? []));
        // The expected value uses ToShortDateString, so the assertion follows the current
        // culture's short date format rather than the stored text.
        Assert.Equal([new DateTime(2024, 3, 5).ToShortDateString()], values.Values!.Select(value => value.Name));
    }

    [Fact]
    public async Task Upload_with_a_parent_document_checks_in_a_new_version_of_it()
    {
        _server.AddCabinet("Correspondence", "Store", new DocuWareServer.Field("SUBJECT"), new DocuWareServer.Field("SENDER"));
        // This first upload creates the document that the second upload names as its parent.
        Assert.Equal(StatusCodes.Success, (await Upload(Connection(), new DocumentReferences())).Status);
        var first = Assert.Single(_server.Documents);
        var references = new DocumentReferences();

        // The parent is referenced by its id as text, and the changed content shows which version
        // was stored.
        var result = await Upload(Connection(), references, parent_document: first.Id.ToString(), content: "%PDF-1.4 letter 7, signed");

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        // The new version is the only document other than the first.
        var version = _server.Documents.Single(d => d.Id != first.Id);
        // The version is major 2. The first document's LatestId points at it, and after the
        // check-in the first document is no longer checked out.
        Assert.Equal((2, "%PDF-1.4 letter 7, signed", version.Id, false), (version.Major, System.Text.Encoding.UTF8.GetString(version.Content), first.LatestId, first.CheckedOut));
        Assert.Equal(version.Id.ToString(), Assert.Single(references).InternalValue);
    }

    [Fact]
    public async Task Wrong_settings_get_the_connectors_own_errors()
    {
        // The cabinet holds only SUBJECT, so the upload's SENDER field is unknown to it.
        _server.AddCabinet("Correspondence", "Store", new DocuWareServer.Field("SUBJECT"));

        // A wrong password: the platform refuses the sign-in.
        var refused = await Upload(Connection(password: "wrong"), new DocumentReferences());
        // The password is rejected before any field is checked, giving Unauthorised rather than
        // Error.
        Assert.Equal(StatusCodes.Unauthorised, refused.Status);

        // A field the cabinet does not hold: nothing is stored.
        var unknown_field = await Upload(Connection(), new DocumentReferences());
        Assert.Equal((StatusCodes.Error, "Upload document failed"), (unknown_field.Status, Assert.Single(unknown_field.Errors!)));
        Assert.Empty(_server.Documents);

        // A lookup without its dialog setting.
        var lookup = _connector.Action<ILookup>("SelectListLookup");
        // FileCabinetDialog is left out, and the connector reports it by name.
        var values = await lookup.LookupValuesAsync(_connector.Context, Connection(), new ClientAuthorisation(),
            _connector.ActionSettings(lookup, ("FileCabinet", "Correspondence"), ("FileCabinetField", "SUBJECT")), CancellationToken.None);
        Assert.Equal((StatusCodes.Error, "File Cabinet Dialog is required to lookup File Cabinet Dialog Fields"), (values.Status, Assert.Single(values.Errors!)));
    }
}
