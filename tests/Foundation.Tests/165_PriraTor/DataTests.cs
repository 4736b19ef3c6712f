/*
 * Tests the data layer against a SQLite file for each test. Statements run through
 * DbConnectionUtil and queries are read back through SqlQuery, alongside checks on table existence
 * and name formatting. The CSV parser, text-to-table conversion and DataTable export to CSV text
 * and XML are covered too. The SQLite class opens one connection in its constructor and shares it
 * with each DbConnectionUtil, which is told to leave it open; Dispose closes it, clears the pools
 * and deletes the file. Results report success, rows affected and error text as values, and
 * FlattenedResults joins each row's columns with "||".
 */
using System.Data;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Data;
using PriraTor.Data.Parsing.Csv;
using PriraTor.Data.Sqlite;
using PriraTor.Xml;

namespace Foundation.Tests.Data;

public sealed class SqliteDataAccessTests : IDisposable
{
    private readonly string _path = Path.Combine(Path.GetTempPath(), $"foundation-{Guid.NewGuid():N}.db");
    private readonly SqliteConnection _connection;

    public SqliteDataAccessTests()
    {
        // A named file rather than an in-memory database gives Dispose a real file to delete.
        _connection = new SqliteConnection($"Data Source={_path}");
        _connection.Open();
    }

    public void Dispose()
    {
        _connection.Dispose();
        // Pooled handles can keep the file open, so the pools are cleared before the delete.
        SqliteConnection.ClearAllPools();
        File.Delete(_path);
    }

    [Fact]
    public void Statements_run_in_a_transaction_and_the_rows_read_back()
    {
        using var db = new DbConnectionUtil(NullLogger.Instance, SqliteFactory.Instance, _connection, leave_connection_open: true);
        Assert.True(db.ExecuteNonQuery("CREATE TABLE People (Id INTEGER PRIMARY KEY, Name TEXT)").Succeeded);

        db.BeginTransaction();
        var insert = db.ExecuteNonQuery("INSERT INTO People (Id, Name) VALUES (1, 'Smith'), (2, 'Jones')");
        db.Commit();

        // The single INSERT adds two rows, so RowsAffected is 2.
        Assert.Equal(2, insert.RowsAffected);
        // The rows are read on the shared connection after Commit.
        using var result = SqlQuery.ExecuteWithoutAdapter(_connection, "SELECT Id, Name FROM People ORDER BY Id");
        Assert.True(result.Succeeded);
        Assert.Equal(new[] { "Id", "Name" }, result.ColumnNames);
        Assert.Equal(new[] { "1||Smith", "2||Jones" }, result.FlattenedResults);
    }

    [Fact]
    public void Rows_that_repeat_a_rowid_are_all_read()
    {
        using var db = new DbConnectionUtil(NullLogger.Instance, SqliteFactory.Instance, _connection, leave_connection_open: true);
        Assert.True(db.ExecuteNonQuery("CREATE TABLE People (Name TEXT); INSERT INTO People VALUES ('Smith'); CREATE TABLE Phones (Number TEXT); INSERT INTO Phones VALUES ('1'), ('2')").Succeeded);

        // Cross joining one person with two phones gives two rows that both have rowid 1.
        using var result = SqlQuery.ExecuteWithoutAdapter(_connection, "SELECT People.rowid, Name, Number FROM People, Phones ORDER BY Number");

        // Both rows come back, so results are not merged on a repeated rowid.
        Assert.Equal(new[] { "1||Smith||1", "1||Smith||2" }, result.FlattenedResults);
    }

    [Fact]
    public void A_failing_statement_gives_an_error_result_instead_of_throwing()
    {
        using var db = new DbConnectionUtil(NullLogger.Instance, SqliteFactory.Instance, _connection, leave_connection_open: true);
        var result = db.ExecuteNonQuery("INSERT INTO Missing VALUES (1)");

        Assert.False(result.Succeeded);
        // The error text names the missing table and is also kept as LastErrorMessage.
        Assert.Contains("Missing", result.ErrorMessage);
        Assert.Equal(result.ErrorMessage, db.LastErrorMessage);
        // No transaction was begun, so Commit throws.
        Assert.Throws<InvalidOperationException>(() => db.Commit());
    }

    [Fact]
    public void SqlTable_Exists_tells_present_tables_from_missing_ones()
    {
        // The name has a space, so it is created in brackets and then checked with the formatter's
        // quoted form.
        new SqlQuery().ExecuteNonQuery(_connection, "CREATE TABLE [Order Lines] (Id INTEGER)");
        var table = new SqlTable(NullLogger.Instance);

        Assert.True(table.Exists(_connection, new SqliteIdentifierFormatter().Quote("Order Lines"), false));
        // An unknown name gives false.
        Assert.False(table.Exists(_connection, "NoSuchTable", false));
    }

    [Fact]
    public void SqlDate_finds_the_date_function_sqlite_supports()
    {
        // For a SQLite connection the current-date keyword is SQLite's local-time DATETIME call.
        Assert.Equal("DATETIME('now', 'localtime')", new SqlDate(NullLogger.Instance).CurrentDateKeywordForConnection(_connection));
        // A two-part name is split on the dot and each part is bracketed.
        Assert.Equal("[dbo].[doc]", new SqlNameFormatter(NullLogger.Instance).FormatSqlObjectName(null, _connection, "dbo.doc"));
    }
}

public class SqlNamingTests
{
    [Fact]
    public void SqliteIdentifierFormatter_round_trips_names_with_brackets()
    {
        var formatter = new SqliteIdentifierFormatter();
        // A closing bracket inside the name is doubled, and Unquote undoes this.
        Assert.Equal("[a]]b]", formatter.Quote("a]b"));
        Assert.Equal("a]b", formatter.Unquote("[a]]b]"));
        // Text without brackets comes back unchanged.
        Assert.Equal("plain", formatter.Unquote("plain"));
    }

    [Fact]
    public void FormatSqlServerObjectName_brackets_each_part_and_leaves_quoted_names()
    {
        // The empty part between the two dots stays empty; only named parts are bracketed.
        Assert.Equal("[db]..[tbl]", SqlNameFormatter.FormatSqlServerObjectName("db..tbl"));
        Assert.Equal("[already]", SqlNameFormatter.FormatSqlServerObjectName("[already]"));
        // The Oracle form puts double quotes around each part.
        Assert.Equal("\"SCHEMA\".\"T\"", SqlNameFormatter.FormatOracleSqlObjectName("SCHEMA.T"));
    }

    [Fact]
    public void GetTableNamesFromQuery_finds_the_tables_a_query_names()
    {
        var names = new SqlTable().GetTableNamesFromQuery("SELECT * FROM [Order Lines] JOIN x; UPDATE People SET a=1").ToArray();
        // Names come back without brackets, across the statements split by the semicolon.
        Assert.Equal(new[] { "Order Lines", "People" }, names);
    }
}

public class TextTableTests
{
    [Fact]
    public void CsvParser_keeps_quoted_delimiters_and_line_breaks_in_one_field()
    {
        var lines = new CsvParser(new StringReader("a,\"b,c\"\n\"multi\nline\",d\n"), ",").ParseLines().ToList();

        // Quotes stay in the field text; the delimiter inside them just does not split the field.
        Assert.Equal(new[] { "a", "\"b,c\"" }, lines[0]);
        // A quoted line break keeps two physical lines as one record.
        Assert.Equal(new[] { "\"multi\nline\"", "d" }, lines[1]);
    }

    [Fact]
    public void CsvParser_matches_a_multi_character_delimiter()
    {
        var lines = new CsvParser(new StringReader("a||b|c||d"), "||").ParseLines().ToList();
        // Only the full "||" splits, so the single pipe stays inside b|c.
        Assert.Equal(new[] { "a", "b|c", "d" }, lines[0]);
    }

    [Fact]
    public void LoadFromText_takes_headers_and_widens_column_types_from_the_data()
    {
        // Id holds only whole numbers, Amount mixes 2.50 and 3 and so becomes decimal, and Name
        // keeps a quoted comma.
        var result = new DataTableTextConverter().LoadFromText("Id,Amount,Name\n1,2.50,\"Smith, J\"\n2,3,\n", ",", true, false, true, true);

        Assert.True(result.IsSuccess);
        var table = result.Value;
        Assert.Equal(typeof(int), table.Columns["Id"]!.DataType);
        Assert.Equal(typeof(decimal), table.Columns["Amount"]!.DataType);
        Assert.Equal(typeof(string), table.Columns["Name"]!.DataType);
        Assert.Equal("Smith, J", table.Rows[0]["Name"]);
        // The trailing newline adds no third row.
        Assert.Equal(2, table.Rows.Count);
    }

    [Fact]
    public void LoadFromText_takes_header_columns_that_no_row_fills()
    {
        var result = new DataTableTextConverter().LoadFromText("Id,Name,Note\n1,Smith\n", ",", true, false, true, false);

        Assert.True(result.IsSuccess);
        // A header column that no row fills defaults to string.
        Assert.Equal(typeof(string), result.Value.Columns["Note"]!.DataType);
        Assert.Equal("Smith", result.Value.Rows[0]["Name"]);
    }

    [Fact]
    public void ConvertFromText_names_extra_columns_by_position()
    {
        // The second line has two fields but the header only one, so the extra column is named
        // "field 2".
        var table = new DataTableTextConverter().ConvertFromText("A\n1,2", ",", "grid", true).Value;
        Assert.Equal(new[] { "A", "field 2" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal("grid", table.TableName);
    }

    [Fact]
    public void AsText_quotes_strings_and_values_with_commas()
    {
        var table = new DataTable();
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Qty", typeof(int));
        table.Rows.Add("say \"hi\"", 3);

        // The header and string values are quoted with inner quotes doubled, while the int stays
        // bare.
        Assert.Equal(new[] { "\"Name\",\"Qty\"", "\"say \"\"hi\"\"\",3" }, DataTableTextConverter.AsText(table, true, null));
        // With no rows and headers off, the fallback text is the only line.
        Assert.Equal(new[] { "none" }, DataTableTextConverter.AsText(table.Clone(), false, "none"));
    }
}

public class DataTableXmlTests
{
    private static DataTable People()
    {
        var table = new DataTable();
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Age", typeof(int));
        table.Rows.Add("Smith", 40);
        table.Rows.Add("Jones", 31);
        return table;
    }

    private static SimpleXmlNode NewRoot() =>
        new SimpleXmlDocument(NullLogger.Instance).CreateDefaultDocumentNode("root");

    [Fact]
    public void AsXml_writes_one_numbered_node_a_row_with_a_child_a_column()
    {
        var root = NewRoot();
        Assert.True(DataTableXmlConverter.AsXml(People(), root, "person"));
        // Rows are numbered from 1 in the id attribute, and each column becomes a child named
        // after it.
        Assert.Equal("<person id=\"1\"><Name>Smith</Name><Age>40</Age></person><person id=\"2\"><Name>Jones</Name><Age>31</Age></person>", root.InnerXml);
        // An empty table gives false.
        Assert.False(DataTableXmlConverter.AsXml(new DataTable(), NewRoot(), "person"));
    }

    [Fact]
    public void AsXmlTable_writes_headings_and_a_spanning_cell_when_there_are_no_rows()
    {
        var root = NewRoot();
        Assert.True(DataTableXmlConverter.AsXmlTable(People().Clone(), root, true, "No records"));
        // With no rows, one cell spans both columns and holds the given text.
        Assert.Equal("<table><tr><th>Name</th><th>Age</th></tr><tr><td colspan=\"2\">No records</td></tr></table>", root.InnerXml);
    }
}
