/*
 * Contract for reading one CSV line's values either by column name or by column position.
 */
namespace PriraTor.Connectors.Shared.Core.Csv;

internal interface ICsvLineData
{
	string ColumnValue(string column_name);

	string ColumnValue(int column_index);
}
