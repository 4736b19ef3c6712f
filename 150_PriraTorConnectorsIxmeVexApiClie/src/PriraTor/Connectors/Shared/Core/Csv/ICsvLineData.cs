/*
 * Looks up one CSV line's field values by column name or by index; the results may be null.
 */
namespace PriraTor.Connectors.Shared.Core.Csv {
	#nullable enable
	
	internal interface ICsvLineData {
		
		string? ColumnValue(string column_name);
		
		string? ColumnValue(int column_index);
	}
}
