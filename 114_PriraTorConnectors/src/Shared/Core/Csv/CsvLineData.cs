/*
 * Holds one parsed CSV row together with the shared header names, letting a value be looked up
 * either by column name or by position.
 */
namespace PriraTor.Connectors.Shared.Core.Csv;

internal class CsvLineData : ICsvLineData
{
    private readonly string[] _columnNames;

    private readonly string[] _columnValues;

    public CsvLineData(string[] columns, string[] values)
    {
        _columnNames = columns;
        _columnValues = values;
    }

    private int ColumnIndex(string column_name)
    {
        if (_columnNames == null)
        {
            // Without header names every lookup by name falls through to index -1.
            return -1;
        }
        return Array.IndexOf(_columnNames, column_name);
    }

    public string? ColumnValue(string column_name)
    {
        return ColumnValue(ColumnIndex(column_name));
    }

    public string? ColumnValue(int column_index)
    {
        // ElementAtOrDefault yields null for an out-of-range index, including the -1 from an
        // unknown name.
        return _columnValues?.ElementAtOrDefault(column_index);
    }
}
