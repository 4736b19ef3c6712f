/*
 * One parsed CSV row whose values are looked up by position or by column name through the shared
 * header names.
 */
namespace PriraTor.Connectors.Shared.Core.Csv
{
	internal class CsvLineData : ICsvLineData
	{
		private readonly string[] _columnNames;
		private readonly string[] _columnValues;

		public CsvLineData(string[] columns, string[] values)
		{
			_columnNames = columns;
			_columnValues = values;
		}

		/// <summary>
		/// For duplicate names the first wins; an unknown name or missing names give -1, which
		/// ColumnValue turns into null.
		/// </summary>
		private int ColumnIndex(string column_name)
		{
			if (_columnNames == null)
			{
				return -1;
			}

			return Array.IndexOf(_columnNames, column_name);
		}

		public string? ColumnValue(string column_name)
		{
			return ColumnValue(ColumnIndex(column_name));
		}

		public string? ColumnValue(int column_index)
		{
			return _columnValues?.ElementAtOrDefault(column_index);
		}
	}
}
