/*
 * Runs the ODBC connector in-process on a SQLite database through unixODBC, with a data source
 * that each test defines in an odbc.ini of its own. The constructor writes that file, points the
 * native ODBCINI variable at it, and creates the tables the tests use, with one row in customers.
 * Each test then runs upload SQL through the connector. It checks the database either through the
 * connector's lookup or through a separate OdbcConnection on the same data source.
 */
using System.Data.Odbc;
using System.Runtime.InteropServices;
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.DataSource;
using ActionProviderResult = PriraTor.Connectors.Sdk.Client.ActionProviderResult;

namespace Connectors.Tests.Odbc;

/// <summary>
/// The ODBC connector, loaded through its manifest, on a local SQLite database, through unixODBC and Debian's SQLite ODBC driver (libsqliteodbc):
/// a data source defined in the test's own odbc.ini (ODBCINI).
/// </summary>
public sealed class OdbcTests : IDisposable
{
    /// <summary>
    /// This is a P/Invoke into the C library's setenv; a nonzero overwrite argument replaces any
    /// ODBCINI already set, such as one from an earlier test.
    /// </summary>
    [DllImport("libc", SetLastError = true)]
    private static extern int setenv(string name, string value, int overwrite);

    /// <summary>
    /// A new folder per test instance, so every test starts from a new database file.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("odbc").FullName;
    private readonly string _database;

    public OdbcTests()
    {
        _database = Path.Combine(_folder, "documents.db");
        // Defines one data source named TestDocuments that uses the driver registered as SQLite3
        // and the database file in this folder; every DSN=TestDocuments connection string refers
        // to this section.
        File.WriteAllText(Path.Combine(_folder, "odbc.ini"), $"[TestDocuments]\nDriver=SQLite3\nDatabase={_database}\n");
        // unixODBC reads the user data sources from the file ODBCINI names (the native environment, not .NET's copy).
        setenv("ODBCINI", Path.Combine(_folder, "odbc.ini"), 1);

        // Opening the data source makes the driver create the database file in the test's folder.
        using var connection = new OdbcConnection("DSN=TestDocuments;");
        connection.Open();
        using var command = connection.CreateCommand();
        // The single customers row is what makes QRYROWS = 1 hold in the third test, and documents
        // starts empty so the counts checked later are exact.
        command.CommandText = "create table documents (name text, source text); create table customers (id integer, name text); insert into customers values (7, 'Acme');";
        command.ExecuteNonQuery();
    }

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public async Task Upload_runs_its_statements_on_the_database_and_the_lookup_queries_it()
    {
        // The connector id is looked up in the manifest, and the connector's services feed the
        // ApplicationContext built next.
        using var connector = new ManifestConnector(typeof(PriraTor.Connectors.Odbc.Client.Connector), "Odbc");
        var lookup = connector.Action<IDataSourceLookup>("QueryRows");
        var context = new ApplicationContext(connector.Services);
        // The connection settings take the data source name and a timeout of 10, with the rest
        // coming from the definitions.
        var connection = Settings.Of(connector.Instance.SettingDefinitions, context, ("DataSourceName", "TestDocuments"), ("ConnectionTimeout", "10"));

        // The upload runs in the application's process: its statements take placeholders escaped by a value
        // mutation, which the connector host does not carry.
        var upload = connector.Action<IAsyncUploadDocument>("UploadDocument");
        var document = Path.Combine(_folder, "letter.pdf");
        File.WriteAllText(document, "%PDF-1.4 letter");
        // There are two statements separated by a semicolon and no transaction; both rows must be
        // inserted for the lookup below to find the mail row.
        var uploaded = await upload.UploadDocumentAsync(context, connection,
            Settings.Of(upload.SettingDefinitions, context, ("SqlStatement", "insert into documents (name, source) values ('letter', 'scanner'); insert into documents (name, source) values ('receipt', 'mail')")),
            FieldSets.Of(false), document, string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);
        Assert.Equal(PriraTor.Connectors.Sdk.Client.ActionResult.Success, uploaded);

        // The query must return only receipt, the one row whose source is mail; the output
        // parameter names the column to return.
        var rows = await lookup.ExecuteLookupAsync(context, connection, Settings.Of((_, _) => true, context), string.Empty,
            "select name from documents where source = 'mail'", new DataSourceOutputParameter { Name = "name" }, CancellationToken.None);

        Assert.Equal(ActionProviderResult.Accepted, rows.Result);
        // Single proves exactly one row; index 0 is its first column.
        Assert.Equal("receipt", Assert.Single(rows.Value!.Rows.Cast<System.Data.DataRow>())[0]);

        // The columns come back in the order the constructor's create table declared them.
        var columns = await lookup.GetTableColumnsAsync(context, connection, Settings.Of((_, _) => true, context), "customers", CancellationToken.None);
        Assert.Equal(["id", "name"], columns.Value!.Select(column => column.ColumnName));
    }

    [Fact]
    public async Task An_upload_in_a_transaction_whose_later_statement_fails_leaves_no_rows()
    {
        using var connector = new ManifestConnector(typeof(PriraTor.Connectors.Odbc.Client.Connector), "Odbc");
        var context = new ApplicationContext(connector.Services);
        var connection = Settings.Of(connector.Instance.SettingDefinitions, context, ("DataSourceName", "TestDocuments"), ("ConnectionTimeout", "10"));
        var upload = connector.Action<IAsyncUploadDocument>("UploadDocument");
        var document = Path.Combine(_folder, "letter.pdf");
        File.WriteAllText(document, "%PDF-1.4 letter");

        // UseTransaction Yes wraps both statements; the second names the table archive, which the
        // constructor never creates.
        var uploaded = await upload.UploadDocumentAsync(context, connection,
            Settings.Of(upload.SettingDefinitions, context, ("UseTransaction", "Yes"), ("SqlStatement", "insert into documents (name, source) values ('letter', 'scanner'); insert into archive (name) values ('letter')")),
            FieldSets.Of(false), document, string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);

        // The second statement names no table of the database, so the first one's row is rolled back.
        Assert.Equal(PriraTor.Connectors.Sdk.Client.ActionResult.Failure, uploaded);
        // The count is read over a connection of its own, so it shows only what the upload
        // committed.
        using var database = new OdbcConnection("DSN=TestDocuments;");
        database.Open();
        using var count = database.CreateCommand();
        count.CommandText = "select count(*) from documents";
        // Convert.ToInt64 is used because the type ExecuteScalar returns for count(*) depends on
        // the driver.
        Assert.Equal(0L, Convert.ToInt64(count.ExecuteScalar()));
    }

    [Fact]
    public async Task A_statement_after_IF_QRYROWS_written_with_spaces_runs_when_the_condition_holds()
    {
        using var connector = new ManifestConnector(typeof(PriraTor.Connectors.Odbc.Client.Connector), "Odbc");
        var context = new ApplicationContext(connector.Services);
        var connection = Settings.Of(connector.Instance.SettingDefinitions, context, ("DataSourceName", "TestDocuments"), ("ConnectionTimeout", "10"));
        var upload = connector.Action<IAsyncUploadDocument>("UploadDocument");
        var document = Path.Combine(_folder, "letter.pdf");
        File.WriteAllText(document, "%PDF-1.4 letter");

        // The test expects QRYROWS to hold the row count of the SELECT before it. Customers has
        // one row, so the condition holds and the insert runs; the spaces around the equals sign
        // must not stop the match.
        var uploaded = await upload.UploadDocumentAsync(context, connection,
            Settings.Of(upload.SettingDefinitions, context, ("SqlStatement", "SELECT id FROM customers; IF QRYROWS = 1 THEN insert into documents (name, source) values ('letter', 'scanner')")),
            FieldSets.Of(false), document, string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);

        Assert.Equal(PriraTor.Connectors.Sdk.Client.ActionResult.Success, uploaded);
        using var database = new OdbcConnection("DSN=TestDocuments;");
        database.Open();
        using var count = database.CreateCommand();
        count.CommandText = "select count(*) from documents";
        // Exactly one row proves the conditional insert ran once.
        Assert.Equal(1L, Convert.ToInt64(count.ExecuteScalar()));
    }
}
