/*
 * Wraps one parsed CSV row together with the header names, so a value can be fetched by column
 * position or by column name.
 */
using System;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv;

internal class CsvLineData : ICsvLineData
{
    public CsvLineData(string[] columns, string[] values)
    {
        _columnNames = columns;
        _columnValues = values;
    }

    public string ColumnValue(string column_name)
    {
        // An unknown name, or a null header array, gives index -1, which ElementAtOrDefault turns
        // into null rather than an exception.
        return ColumnValue(ColumnIndex(column_name));
    }

    public string ColumnValue(int column_index)
    {
        // An index past the end of a short row also returns null.
        return _columnValues?.ElementAtOrDefault(column_index);
    }

    private int ColumnIndex(string column_name)
    {
        if (_columnNames == null)
        {
            return -1;
        }

        var index = Array.IndexOf(_columnNames, column_name);
        return index;
    }

    private readonly string[] _columnNames;
    private readonly string[] _columnValues;
}
