/*
 * Checks the pieces a forms dispatch uses for one CSV row. The field mapping query turns a mapping
 * into a value, the audit log writer records each sent row with its token and URL, and the
 * failed-row writer copies a row under the source column headings. The GetGuidOrNull string helper
 * is checked as well. Every test builds a one-row table with Email and Name columns and writes to
 * a StringWriter, so the output can be compared as text.
 */
using System.Data;
using Forms_Dispatcher;
using Forms_Dispatcher.UI.Wpf.Main;

namespace Desktop.Tests.FormsDispatcher;

/// <summary>
/// The values a dispatch sends for one CSV row, and the completed and failed files it writes.
/// </summary>
public class DispatchRowTests
{
    private static DataTable Table()
    {
        var table = new DataTable();
        table.Columns.Add("Email");
        table.Columns.Add("Name");
        table.Rows.Add("ann@example.org", "Ann");
        return table;
    }

    /// <summary>
    /// staticValue defaults to null; the Ignore case sets it to show that it is not returned.
    /// </summary>
    private static MappingViewModel Mapping(MappingSourceModel source, string target, string staticValue = null) =>
        new() { SelectedSource = source, TargetField = target, StaticValue = staticValue };

    private static readonly MappingSourceModel EmailColumn = new(MappingSourceTypes.CsvColumn, "Email", "Email");

    [Fact]
    public void Each_source_type_gives_its_value_for_the_row()
    {
        var row = Table().Rows[0];
        var query = new FieldMappingQuery();

        Assert.Equal("ann@example.org", query.QueryValue(Mapping(EmailColumn, "email"), row));
        Assert.Equal("fixed", query.QueryValue(Mapping(MappingSources.StaticValue, "x", "fixed"), row));
        // Ignore gives null even with a static value set.
        Assert.Null(query.QueryValue(Mapping(MappingSources.Ignore, "x", "fixed"), row));
        // A column the file lacks, or no row at all (the preview before a file is loaded), gives no value.
        Assert.Null(query.QueryValue(Mapping(new MappingSourceModel(MappingSourceTypes.CsvColumn, "Phone", "Phone"), "x"), row));
        // The call without a row is the preview case.
        Assert.Null(query.QueryValue(Mapping(EmailColumn, "email")));
    }

    [Fact]
    public void Completed_file_holds_the_mapped_values_token_and_url()
    {
        var row = Table().Rows[0];
        var text = new StringWriter();
        var writer = new AuditLogWriter(text, [Mapping(EmailColumn, "email"), Mapping(MappingSources.StaticValue, "source", "csv")]);

        writer.AppendHeader();
        writer.AppendRow(row, "T1", "http://127.0.0.1/app/forms/page/p?savedToken=T1");

        // Records end with CRLF, so splitting on it and dropping empty entries leaves the header
        // and one row.
        var lines = text.ToString().Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
        // The mapped target fields come first, in mapping order, followed by three fixed columns
        // for the dispatch, the token and the URL.
        Assert.Equal("email,source,NORVETRA-Dispatched,NORVETRA-Token,NORVETRA-Url", lines[0]);
        var fields = lines[1].Split(',');
        Assert.Equal(["ann@example.org", "csv"], fields[..2]);
        // fields[2], the dispatch column, is not checked; the URL holds no comma, so the plain
        // split keeps it in one field.
        Assert.Equal("T1", fields[3]);
        Assert.Equal("http://127.0.0.1/app/forms/page/p?savedToken=T1", fields[4]);
    }

    [Fact]
    public void Failed_file_repeats_the_row_under_the_original_columns()
    {
        var table = Table();
        var text = new StringWriter();
        var writer = new FailedCsvWriter(text, ["Email", "Name"]);

        writer.AppendHeader();
        writer.AppendRow(table.Rows[0]);

        // CsvHelper ends records with CRLF (RFC 4180).
        Assert.Equal("Email,Name\r\nann@example.org,Ann\r\n", text.ToString());
    }

    [Fact]
    public void Empty_or_all_zero_ids_select_nothing()
    {
        var id = Guid.NewGuid();

        // Empty text and the all-zero Guid both give null, so neither counts as a selection.
        Assert.Null(string.Empty.GetGuidOrNull());
        Assert.Null(Guid.Empty.ToString().GetGuidOrNull());
        Assert.Equal(id, id.ToString().GetGuidOrNull());
    }
}
