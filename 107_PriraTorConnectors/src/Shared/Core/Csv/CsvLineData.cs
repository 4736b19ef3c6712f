/*
 * Lets callers look up one parsed row by column name or by index, resolving a name through the
 * shared header array.
 */
using System;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv;

internal class CsvLineData : ICsvLineData
{
    private readonly string[]? _columnNames;
    private readonly string[]? _columnValues;

    public CsvLineData(string[]? columns, string[]? values)
    {
        _columnNames = columns;
        _columnValues = values;
    }

    private int ColumnIndex(string column_name) => _columnNames == null ? -1 : Array.IndexOf(_columnNames, column_name);

    public string? ColumnValue(string column_name) => ColumnValue(ColumnIndex(column_name));

    /// <summary>
    /// A missing header, an unknown name (index -1), an out-of-range index or null values all yield
    /// null rather than throwing.
    /// </summary>
    public string? ColumnValue(int column_index) => _columnValues?.ElementAtOrDefault(column_index);
}
