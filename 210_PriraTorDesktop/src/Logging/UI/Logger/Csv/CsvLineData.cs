/*
 * Holds one parsed CSV row with the header names it shares, and looks up a value by column name or
 * by index.
 */
using System;
using System.Linq;

namespace PriraTor.Desktop.Logging.UI.Logger.Csv
{
    internal class CsvLineData : ICsvLineData
    {
        private readonly string[] _columnNames;
        private readonly string[] _columnValues;

        public CsvLineData(string[] columns, string[]  values)
        {
            _columnNames = columns;
            _columnValues = values;
        }

        /// <summary>
        /// Gives -1 when there are no column names or the name is not among them.
        /// </summary>
        private int ColumnIndex(string column_name) => _columnNames != null ? Array.IndexOf(_columnNames, column_name) : -1;

        public string ColumnValue(string column_name) => ColumnValue(ColumnIndex(column_name));

        /// <summary>
        /// ElementAtOrDefault turns a -1 or out-of-range index into null. For columns
        /// ["Time","Level"] and values ["10:00","Info"], ColumnValue("Level") finds index 1 and
        /// returns "Info", while an unknown name returns null.
        /// </summary>
        public string ColumnValue(int column_index) => _columnValues?.ElementAtOrDefault(column_index);
    }
}
