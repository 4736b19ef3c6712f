/*
 * Read access to one parsed CSV line, by column name or by index.
 */
namespace PriraTor.Connectors.Shared.Core.Csv
{
    internal interface ICsvLineData
    {
        string ColumnValue(
            string column_name);
        string ColumnValue(
            int column_index);
    }
}
