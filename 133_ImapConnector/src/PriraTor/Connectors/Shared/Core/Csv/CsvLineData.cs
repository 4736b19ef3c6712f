/*
 * One parsed CSV row, with optional column names for lookup by header. A name is found by exact,
 * case-sensitive Array.IndexOf, and the first match wins. An unknown name, a negative or
 * out-of-range index, or null arrays all yield null instead of throwing.
 */
using System;
using System.Linq;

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
        return _columnNames == null ? -1 : Array.IndexOf(_columnNames, column_name);
    }

    public string ColumnValue(string column_name)
    {
        return ColumnValue(ColumnIndex(column_name));
    }

    public string ColumnValue(int column_index)
    {
        return _columnValues?.ElementAtOrDefault(column_index);
    }
}
