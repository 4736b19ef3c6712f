using System;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    /// <summary>
    /// One parsed line. Values are looked up by header name or by position, and a missing column
    /// gives null rather than an error.
    /// </summary>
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
        /// Returns -1 when there are no names or the name is absent. ElementAtOrDefault then turns
        /// that index into null.
        /// </summary>
        private int ColumnIndex(string column_name) => _columnNames == null ? -1 : Array.IndexOf(_columnNames, column_name);

        /// <summary>
        /// Gets a value from a column
        /// </summary>
        /// <param name="column_name">The column name (case sensitive)</param>
        /// <returns>A string value from the line</returns>
        public string ColumnValue(string column_name) => ColumnValue(ColumnIndex(column_name));

        /// <summary>
        /// Gets the value from a column
        /// </summary>
        /// <param name="column_index">The column index</param>
        /// <returns>A string value from the line</returns>
        public string ColumnValue(int column_index) => _columnValues?.ElementAtOrDefault(column_index);
    }
}
