/*
 * One CSV line's values, looked up by column name or index.
 */
namespace PriraTor.Connectors.Shared.Core.Csv;

internal interface ICsvLineData
{
  string ColumnValue(string column_name);
  string ColumnValue(int column_index);
}
