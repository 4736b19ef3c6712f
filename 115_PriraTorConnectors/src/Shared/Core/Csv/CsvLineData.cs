/*
 * Pairs one parsed CSV row with the shared column-name array so values can be read by header name
 * or by zero-based position.
 */
using System;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    internal class CsvLineData : ICsvLineData
    {

        private readonly String[] _columnNames;
        private readonly String[] _columnValues;

        public CsvLineData(String[] columns, String[] values)
        {
            _columnNames = columns;
            _columnValues = values;


        }

        private int ColumnIndex(String column_name)
        {
            if (_columnNames == null)
            {
                return -1;
            }
            else
            {
                return Array.IndexOf(_columnNames, column_name);
            }
        }

        /// <summary>
        /// An unknown name gives index -1, which ElementAtOrDefault turns into null, as it does any
        /// index past the end of the row.
        /// </summary>
        public String? ColumnValue(String column_name)
        {
            return ColumnValue(ColumnIndex(column_name));
        }

        public String? ColumnValue(int column_index)
        {
            var s = _columnValues;

            return s?.ElementAtOrDefault(column_index);
        }
    }
}
