/*
 * Wraps one parsed line and the shared header names, looking values up by exact, case-sensitive
 * column name or by index. An unknown name maps to index -1, so an unknown name, an out-of-range
 * index or a null values array yields null.
 */
namespace PriraTor.Connectors.Shared.Core.Csv;

using System.Linq;

internal class CsvLineData : ICsvLineData
{
	private readonly string[] _columnNames;
	private readonly string[] _columnValues;

	public CsvLineData(string[] columns, string[] values)
	{
		_columnNames = columns;
		_columnValues = values;
	}

	private int ColumnIndex(string column_name)
	{
		if (_columnNames == null)
			return -1;
		return System.Array.IndexOf(_columnNames, column_name);
	}

	public string ColumnValue(string column_name)
	{
		return ColumnValue(ColumnIndex(column_name));
	}

	public string ColumnValue(int column_index)
	{
		return _columnValues?.ElementAtOrDefault(column_index);
	}
}
