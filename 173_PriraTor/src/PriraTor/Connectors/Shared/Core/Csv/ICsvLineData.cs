/*
 * Reads a value from one CSV line, either by column name or by column position.
 */
namespace PriraTor.Connectors.Shared.Core.Csv;

interface ICsvLineData
{
    string ColumnValue(string column_name);

    string ColumnValue(int column_index);
}
