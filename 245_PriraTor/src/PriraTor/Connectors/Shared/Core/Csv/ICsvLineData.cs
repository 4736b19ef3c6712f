/*
 * Reads a CSV line's values by column name or by index.
 */
namespace PriraTor.Connectors.Shared.Core.Csv
{
    internal interface ICsvLineData
    {
        string ColumnValue(string column_name);
        string ColumnValue(int column_index);
    }
}
