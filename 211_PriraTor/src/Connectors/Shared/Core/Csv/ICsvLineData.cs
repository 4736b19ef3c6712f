/*
 * Reads one CSV line's column values by column name or by index.
 */
namespace PriraTor.Connectors.Shared.Core.Csv {
	interface ICsvLineData {
		string ColumnValue(string column_name);
		string ColumnValue(int column_index);
	}
}
