/*
 * Reads a CSV line's value by column name or column index.
 */
namespace PriraTor.Desktop.Logging.UI.Logger.Csv
{
    internal interface ICsvLineData
    {
        string ColumnValue(string column_name);

        string ColumnValue(int column_index);
    }
}
