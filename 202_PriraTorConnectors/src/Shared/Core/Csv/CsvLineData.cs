/*
 * Pairs one row of values with the header names, so a value can be read by name or by position.
 * Name lookup is exact and case-sensitive, and the first of any duplicate names wins. An unknown
 * name, a null array or an index past the values gives null rather than an error.
 */
namespace PriraTor.Connectors.Shared.Core.Csv;

internal class CsvLineData : ICsvLineData
{
    #region Private member variables...

    private readonly string?[]? _columnNames;
    private readonly string?[]? _columnValues;

    #endregion

    #region Constructors...
    public CsvLineData(string?[]? columns, string?[]? values)
    {
        _columnNames = columns;
        _columnValues = values;
    }
    #endregion

    #region Private member functions...

    private int ColumnIndex(string column_name)
    {
        return _columnNames == null ? -1 : Array.IndexOf(_columnNames, column_name);
    }
    #endregion

    #region ICsvLine implementation...

    public string? ColumnValue(string column_name)
    {
        return ColumnValue(ColumnIndex(column_name));
    }

    public string? ColumnValue(int column_index)
    {
        return _columnValues?.ElementAtOrDefault(column_index);
    }
    #endregion
}
