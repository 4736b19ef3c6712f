/*
 * Wraps one parsed CSV row together with the header names, so a value can be fetched by column
 * name or by position; a missing column yields null.
 */
using System;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv;

class CsvLineData(string[]? columns, string[]? values) : ICsvLineData
{
    readonly string[]? _columnNames = columns;
    readonly string[]? _columnValues = values;

    int ColumnIndex(string column_name)
    {
        if (_columnNames == null)
        {
            return -1;
        }

        return Array.IndexOf(_columnNames, column_name);
    }

    public string? ColumnValue(string column_name)
    {
        // An unknown name or absent header gives index -1, which ElementAtOrDefault turns into
        // null.
        return ColumnValue(ColumnIndex(column_name));
    }

    public string? ColumnValue(int column_index)
    {
        return _columnValues?.ElementAtOrDefault(column_index);
    }
}
