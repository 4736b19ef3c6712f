/*
 * Reads the values of one CSV line by column name or by index.
 */
namespace PriraTor.Connectors.Shared.Core.Csv
{
    internal interface ICsvLineData
    {
        string ColumnValue(string column_name);
        string ColumnValue(int column_index);
    }
}
