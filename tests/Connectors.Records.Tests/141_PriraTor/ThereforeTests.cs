using Connectors.Tests.Shared;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Therefore.Library;
using PriraTor.Connectors.Therefore.Library.Models;
using Therefore.API;
using Therefore.API.StandIn;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.Therefore;

/// <summary>
/// The Therefore connector. Its actions reach the server through the Therefore client's COM library (stand-in
/// stubs/Therefore.API, its server a store folder named by THEREFORE_SERVER), after a check that the library is
/// registered in the Windows registry; off Windows that check cannot pass, so the documents are filed and found through
/// the connection pool and client the connector's actions take after it.
/// </summary>
public sealed class ThereforeTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("therefore").FullName;
    private readonly ThereforeStore _store;
    private readonly ConnectionPool _pool = new(maxSize: 50);

    public ThereforeTests()
    {
        _store = ThereforeStore.Create(Path.Combine(_folder, "server"));
        _store.AddUser("clerk", "s3cret");
        _store.AddCategory(new CategoryInfo
        {
            No = 12,
            Name = "Correspondence",
            Fields =
            [
                new FieldInfo { FieldNo = 1, ColName = "Subject", Caption = "Subject", Length = 100, Mandatory = true },
                new FieldInfo { FieldNo = 2, ColName = "Sender", Caption = "Sender", Length = 100 },
                new FieldInfo { FieldNo = 3, ColName = "Pages", Caption = "Pages", Type = TheCategoryFieldType.IntField },
                new FieldInfo { FieldNo = 4, ColName = "Urgent", Caption = "Urgent", Type = TheCategoryFieldType.LogicalField },
            ],
        });
        Environment.SetEnvironmentVariable(ThereforeStore.SERVER_VARIABLE, _store.Folder);
    }

    public void Dispose()
    {
        _pool.Dispose();
        Environment.SetEnvironmentVariable(ThereforeStore.SERVER_VARIABLE, null);
        Directory.Delete(_folder, true);
    }

    private IThereforeClient Client(string password = "s3cret") =>
        _pool.Acquire(NullLogger.Instance, new ConnectionParams { Username = "clerk", Password = password }).Instance;

    private string Letter()
    {
        var path = Path.Combine(_folder, "letter-7.pdf");
        File.WriteAllText(path, "%PDF-1.4 letter 7");
        return path;
    }

    private static CategoryFieldValue Value(string column, CategoryFieldTypes type, object value) =>
        new() { FieldRef = new CategoryFieldRef { ColumnName = column }, FieldType = type, FieldValue = value };

    [Fact]
    public void Uploaded_document_is_archived_with_its_index_values_and_found_by_a_full_text_search()
    {
        var client = Client();

        var created = client.CreateDocument(Letter(), "Correspondence", 0, "first filing",
            [Value("Subject", CategoryFieldTypes.String, "Letter 7"), Value("Sender", CategoryFieldTypes.String, "Hill & Co"),
             Value("Pages", CategoryFieldTypes.Integer, 2), Value("Urgent", CategoryFieldTypes.Boolean, true)], false);

        Assert.True(created.Success, created.ErrorMessage);
        var stored = Assert.Single(_store.Documents);
        Assert.Equal((created.Value, 12, "first filing"), (stored.DocNo, stored.CtgryNo, stored.Comment));
        // A boolean goes to the server as 1 or 0.
        Assert.Equal(["Letter 7", "Hill & Co", "2", "1"], new[] { 1, 2, 3, 4 }.Select(stored.Value));

        // No categories given: every full-text enabled category is searched.
        var found = client.SearchDocuments("hill");
        Assert.True(found.Success, found.ErrorMessage);
        Assert.Equal([(created.Value, "Letter 7")], found.Value);

        var downloaded = client.DownloadDocument(created.Value, -1, Path.Combine(_folder, "out"));
        Assert.True(downloaded.Success, downloaded.ErrorMessage);
        Assert.Equal("%PDF-1.4 letter 7", File.ReadAllText(downloaded.Value));
    }

    [Fact]
    public void A_version_of_another_file_type_is_refused_and_leaves_the_document_checked_in()
    {
        var client = Client();
        var created = client.CreateDocument(Letter(), "Correspondence", 0, "first filing", [Value("Subject", CategoryFieldTypes.String, "Letter 7")], false);
        Assert.True(created.Success, created.ErrorMessage);
        var notes = Path.Combine(_folder, "notes.txt");
        File.WriteAllText(notes, "notes");

        var refused = client.AddVersion(notes, created.Value, "notes");

        Assert.Equal((false, "File type '.txt' is incompatible with stream type '.pdf'"), (refused.Success, refused.ErrorMessage));
        Assert.Null(Assert.Single(_store.Documents).CheckedOutBy);
    }

    [Fact]
    public void Wrong_settings_and_missing_values_get_the_clients_errors()
    {
        // A wrong password: the server refuses the logon and the pool gets no connection.
        var refused = Assert.ThrowsAny<Exception>(() => Client(password: "wrong"));
        Assert.Equal("Logon failed for user 'clerk'. The user name or password is incorrect.", refused.Message);

        // A mandatory field left empty: nothing is archived.
        var missing = Client().CreateDocument(Letter(), "Correspondence", 0, "", [Value("Sender", CategoryFieldTypes.String, "Hill & Co")], false);
        Assert.Equal((false, "The mandatory field 'Subject' has no value."), (missing.Success, missing.ErrorMessage));
        Assert.Empty(_store.Documents);

        // A category the server does not hold.
        var unknown = Client().CreateDocument(Letter(), "Invoices", 0, "", [], false);
        Assert.Equal((false, "The category 'Invoices' does not exist."), (unknown.Success, unknown.ErrorMessage));

        // A client set up for a server that cannot be reached.
        Environment.SetEnvironmentVariable(ThereforeStore.SERVER_VARIABLE, Path.Combine(_folder, "nowhere"));
        using var other_pool = new ConnectionPool(maxSize: 1);
        var unreachable = Assert.ThrowsAny<Exception>(() => other_pool.Acquire(NullLogger.Instance, new ConnectionParams { Username = "clerk", Password = "s3cret" }));
        Assert.Contains("could not be reached", unreachable.Message);
    }

    [Fact]
    public async Task Connector_loads_through_its_manifest_and_reports_a_missing_client_library_as_a_logon_error()
    {
        using var connector = new ServiceConnector(typeof(PriraTor.Connectors.Therefore.Library.COM.ThereforeClient), "Therefore");
        Assert.Equal(["Document", "Case Definition", "Categories", "Category Fields", "Lookup Keywords", "SearchDocuments", "UploadDocument"],
            connector.Actions.Select(action => action.Id));

        var upload = connector.Action<IUpload>("UploadDocument");
        var fields = ServiceFieldSets.Of(("Category", "Correspondence"), ("Parent Document", ""), ("Comment", ""), ("Line Items Index Path", ""));
        var result = await upload.UploadDocumentAsync(connector.Context, connector.ConnectionSettings(("Username", "clerk"), ("Password", "s3cret")),
            new ClientAuthorisation(), connector.ActionSettings(upload), fields, Letter(), string.Empty, new DocumentReferences(), CancellationToken.None);

        // Here the Therefore client library is not registered (there is no Windows registry): the connector stops before logging on.
        Assert.Equal((StatusCodes.SystemError, "Error logging on"), (result.Status, result.Errors!.First()));
        Assert.Empty(_store.Documents);
    }
}
