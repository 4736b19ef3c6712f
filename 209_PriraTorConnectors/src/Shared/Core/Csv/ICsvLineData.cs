/*
 * Reads one CSV line's column values by column name or by integer index.
 */
namespace PriraTor.Connectors.Shared.Core.Csv
{
	internal interface ICsvLineData
	{
		string ColumnValue(string column_name);

		string ColumnValue(int column_index);
	}
}
