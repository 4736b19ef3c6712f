/*
 * Reads one CSV line's values either by column name or by index.
 */
namespace PriraTor.Connectors.Shared.Core.Csv
{
    internal interface ICsvLineData
    {
        string ColumnValue(string column_name);
        string ColumnValue(int column_index);
    }
}
