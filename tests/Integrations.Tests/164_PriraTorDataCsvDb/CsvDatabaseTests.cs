/*
 * Checks that a folder of CSV text files is loaded into a SQLite backing file, queried with
 * desktop-database SQL, written back and refreshed as the files change. Open builds each database
 * from a translator, a SQLite backing file and a folder source, then loads it. Each test gets a
 * fresh temporary folder holding one Rates table. Every database opened is tracked so that Dispose
 * can release it before the folder is deleted.
 */
using System.Data;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Data.CsvDb;
using PriraTor.Data.CsvDb.Sqlite;

namespace Integrations.Tests._164_PriraTorDataCsvDb;

public sealed class CsvDatabaseTests : IDisposable
{
    /// <summary>
    /// Every table folder and backing file of one test lives under this folder, so one recursive
    /// delete removes them all.
    /// </summary>
    private readonly DirectoryInfo _folder = Directory.CreateTempSubdirectory();
    private readonly string _tables;
    /// <summary>
    /// Kept so that Dispose can close every database the test opened.
    /// </summary>
    private readonly List<CsvDatabase> _databases = new();

    public CsvDatabaseTests()
    {
        _tables = Directory.CreateDirectory(Path.Combine(_folder.FullName, "tables")).FullName;
        // The header names the columns and text values are quoted, so "Beta, Inc" stays one field
        // despite its comma.
        File.WriteAllLines(Path.Combine(_tables, "Rates.txt"),
        [
            "\"Code\",\"Name\",\"Rate\"",
            "\"A1\",\"Alpha\",1.5",
            "\"B2\",\"Beta, Inc\",0.5",
            "\"C3\",\"Gamma\",2",
        ]);
    }

    public void Dispose()
    {
        foreach (var database in _databases)
        {
            database.Dispose();
        }
        // Microsoft.Data.Sqlite pools its connections and can keep the backing files open, so the
        // pools are cleared before the folder is deleted.
        SqliteConnection.ClearAllPools();
        _folder.Delete(true);
    }

    /// <summary>The CSV tables of one folder, backed by a SQLite file that reads desktop-database SQL.</summary>
    private CsvDatabase Open(string? extension = null)
    {
        // Naming the backing file by the number of databases already open gives each Open its own
        // SQLite file, so a second Open reads the CSV files afresh.
        var backing = new CsvDatabaseTranslatedSqliteBacking(Path.Combine(_folder.FullName, $"backing{_databases.Count}.db"), new AccessToSqliteQueryTranslator(), NullLogger.Instance);
        var database = new CsvDatabase(backing, NullLogger.Instance)
            .RegisterSource(new CsvDbTablesFolderSource("local", _tables, NullLogger.Instance, extension ?? ".txt"));
        _databases.Add(database);
        // Tables can only be queried after a successful load.
        Assert.True(database.Load());
        return database;
    }

    private static List<object[]> Rows(CsvDatabase database, string query)
    {
        var result = database.BackingDatabase.ExecuteQuery(query);
        Assert.True(result.Succeeded, result.ErrorMessage);
        // ItemArray gives each row's values in column order, so the tests can index them by
        // position.
        return result.DataTable.Rows.Cast<DataRow>().Select(r => r.ItemArray).ToList()!;
    }

    [Fact]
    public void Csv_table_is_queried_with_sql()
    {
        var database = Open();

        // Only Alpha (1.5) and Gamma (2) have a rate above 1; Beta (0.5) is left out.
        var rows = Rows(database, "SELECT Name FROM Rates WHERE Rate > 1 ORDER BY Code");

        Assert.Equal(["Alpha", "Gamma"], rows.Select(r => r[0]));
        Assert.Equal(["Rates"], database.Names);
        // The name is listed as Rates, yet a lowercase lookup still finds it.
        Assert.True(database.Contains("rates"));
    }

    [Fact]
    public void A_fraction_added_under_a_comma_decimal_culture_keeps_its_value()
    {
        var database = Open();
        var table = new DataTable();
        table.Columns.Add("Rate", typeof(double));
        table.Rows.Add(1.5);

        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // German formatting writes 1.5 as "1,5", so the table added under it must still come back
        // as the number 1.5.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Assert.True(database.BackingDatabase.AddTable(table, "Prices").IsSuccess);
        }
        finally
        {
            // The culture is restored in finally so that a failed add cannot leave other tests
            // running under it.
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }

        Assert.Equal([1.5], Rows(database, "SELECT Rate FROM Prices").Select(r => Convert.ToDouble(r[0])));
    }

    [Fact]
    public void Desktop_database_expressions_are_translated()
    {
        var database = Open();

        // The query uses + to join text and the Access-style len, val, iif and Now functions,
        // which the translator rewrites before SQLite runs it.
        var rows = Rows(database, "SELECT 'x' + Code, len(Name), val('2.5'), iif(Rate > 1, 'big'), Now() FROM Rates WHERE Code = 'A1'");

        Assert.Equal("xA1", rows[0][0]);
        // len("Alpha") is 5 and SQLite returns integers as Int64, hence 5L.
        Assert.Equal(5L, rows[0][1]);
        Assert.Equal(2.5, rows[0][2]);
        Assert.Equal("big", rows[0][3]);
        // Now is rewritten to SQLite's DATETIME, which returns text, so only a non-empty string is
        // checked.
        Assert.False(string.IsNullOrEmpty(rows[0][4] as string));
    }

    [Theory]
    [InlineData("SELECT len(a) FROM t", "SELECT LENGTH(a) FROM t")]
    [InlineData("SELECT a + 1 FROM t", "SELECT a + 1 FROM t")]
    [InlineData("SELECT trim(a) + b FROM t", "SELECT trim(a) || b FROM t")]
    [InlineData("SELECT now() FROM t", "SELECT DATETIME('now', 'localtime') FROM t")]
    [InlineData("", "")]
    public void Translator_changes_only_what_the_local_engine_reads_differently(string query, string expected)
    {
        Assert.Equal(expected, new AccessToSqliteQueryTranslator().Translate(query));
    }

    [Fact]
    public void Saved_changes_are_written_back_to_the_file_with_their_types()
    {
        var database = Open();
        database.BackingDatabase.ExecuteNonQuery("UPDATE Rates SET Rate = 9 WHERE Code = 'B2'");
        // Save writes the SQLite table back to its text file.
        Assert.True(database.Save("Rates"));

        var lines = File.ReadAllLines(Path.Combine(_tables, "Rates.txt"));
        // Index 2 is the B2 row after the header, and the updated rate is written unquoted while
        // the text fields keep their quotes.
        Assert.Equal("\"B2\",\"Beta, Inc\",9", lines[2]);

        // The second Open has its own backing file, so finding the new rate proves it was read
        // back from the saved CSV.
        var reopened = Open();
        Assert.Equal(["Beta, Inc"], Rows(reopened, "SELECT Name FROM Rates WHERE Rate = 9").Select(r => r[0]));
    }

    [Fact]
    public void Changed_and_removed_files_are_picked_up_on_refresh()
    {
        var database = Open();
        var path = Path.Combine(_tables, "Rates.txt");

        File.WriteAllLines(path, ["\"Code\",\"Name\",\"Rate\"", "\"Z9\",\"Zeta\",4"]);
        // The write time is set a minute ahead so that the rewritten file is plainly newer than
        // the one that was loaded.
        File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(1));
        database.Load(force_refresh: true);
        Assert.Equal(["Zeta"], Rows(database, "SELECT Name FROM Rates").Select(r => r[0]));

        File.Delete(path);
        database.Load(force_refresh: true);
        Assert.Empty(database.Names);
        // Once its file is gone, the table is dropped from the backing file as well as from Names.
        Assert.ThrowsAny<SqliteException>(() => database.BackingDatabase.ExecuteQuery("SELECT * FROM Rates"));
    }

    [Fact]
    public void A_file_changed_before_the_names_are_read_is_loaded_on_refresh()
    {
        var database = Open();
        var path = Path.Combine(_tables, "Rates.txt");

        File.WriteAllLines(path, ["\"Code\",\"Name\",\"Rate\"", "\"Z9\",\"Zeta\",4"]);
        File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(1));
        // Reading Names before the refresh must not mark the changed file as seen, or the forced
        // load below would skip it.
        Assert.Equal(["Rates"], database.Names);
        database.Load(force_refresh: true);

        Assert.Equal(["Zeta"], Rows(database, "SELECT Name FROM Rates").Select(r => r[0]));
    }

    [Fact]
    public void Refresh_waits_for_the_ignore_period()
    {
        var database = Open();
        database.IgnoreRefreshPeriod = 3600;
        // The forced load starts the ignore period, so the plain Load after the new file is
        // written falls inside it and loads nothing.
        database.Load(force_refresh: true);

        File.WriteAllLines(Path.Combine(_tables, "Other.txt"), ["\"A\"", "\"b\""]);
        database.Load();

        Assert.ThrowsAny<SqliteException>(() => database.BackingDatabase.ExecuteQuery("SELECT * FROM Other"));
    }

    [Fact]
    public void Tables_are_created_renamed_copied_and_deleted_through_their_files()
    {
        var database = Open();

        Assert.True(database.CreateEmptyTable("Empty", "local"));
        Assert.True(File.Exists(Path.Combine(_tables, "Empty.txt")));

        Assert.True(database.CopyLookup("Rates2", "Rates", "local"));
        Assert.Equal(3, Rows(database, "SELECT * FROM Rates2").Count);
        // Copying onto a table name that already exists fails.
        Assert.False(database.CopyLookup("Rates2", "Rates", "local"));

        Assert.True(database.RenameLookup("Rates2", "Prices"));
        Assert.True(File.Exists(Path.Combine(_tables, "Prices.txt")));
        Assert.Equal(3, Rows(database, "SELECT * FROM Prices").Count);

        Assert.True(database.DeleteTable("Prices"));
        Assert.False(File.Exists(Path.Combine(_tables, "Prices.txt")));
        // Deleting a table that no longer exists returns false.
        Assert.False(database.DeleteTable("Prices"));
    }

    [Fact]
    public void Table_names_used_by_a_query_are_found()
    {
        var database = Open();
        // Only tables the database knows are returned, so Missing is dropped from the joined
        // query's names.
        Assert.Equal(["Rates"], database.ExtractTableNamesFromQuery("SELECT * FROM Rates r JOIN Missing m ON r.Code = m.Code"));
    }

    [Fact]
    public void Transient_source_removes_its_table_files_when_disposed()
    {
        var cache = Directory.CreateDirectory(Path.Combine(_folder.FullName, "cache")).FullName;
        File.WriteAllText(Path.Combine(cache, "T.csv"), "\"A\"\n\"x\"\n");
        File.WriteAllText(Path.Combine(cache, "keep.log"), "log");

        // Disposing the source deletes the files with the extension it was given and leaves other
        // files, such as keep.log, in place.
        new CsvDbTablesTransientFolderSource("cache", cache, "csv").Dispose();

        Assert.Equal(["keep.log"], Directory.GetFiles(cache).Select(Path.GetFileName));
    }
}
