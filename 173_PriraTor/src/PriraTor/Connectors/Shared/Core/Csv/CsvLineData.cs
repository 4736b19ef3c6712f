/*
 * One parsed CSV row whose values can be looked up by position or by header name.
 */
using System;
using System.Linq;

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
        /// Names are matched exactly and the first match wins. An unknown name gives -1, and any
        /// out-of-range index makes ColumnValue return null.
        /// </summary>
        private int ColumnIndex(string column_name) => _columnNames == null ? -1 : Array.IndexOf(_columnNames, column_name);

        public string ColumnValue(string column_name) => ColumnValue(ColumnIndex(column_name));

        public string ColumnValue(int column_index) => _columnValues?.ElementAtOrDefault(column_index);
    }
}
