/*
 * One parsed CSV line whose values can be read by column position or by header name; a name is
 * looked up in the column-name array shared by all lines.
 */
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv;

internal class CsvLineData : ICsvLineData
{
    private readonly string[] _columnNames;

    private readonly string[] _columnValues;

    public CsvLineData(string[] columns, string[] values)
    {
        this._columnNames = columns;
        this._columnValues = values;
    }

    private int ColumnIndex(string column_name)
    {
        if (this._columnNames == null)
        {
            return -1;
        }

        return System.Array.IndexOf(this._columnNames, column_name);
    }

    public string? ColumnValue(string column_name)
    {
        // An unknown name gives index -1, and ElementAtOrDefault turns that, or any index past the
        // end, into null; with duplicate names the first one wins.
        return this.ColumnValue(this.ColumnIndex(column_name));
    }

    public string? ColumnValue(int column_index)
    {
        return this._columnValues?.ElementAtOrDefault(column_index);
    }
}
