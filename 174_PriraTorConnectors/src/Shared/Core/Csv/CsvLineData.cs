/*
 * Holds one parsed CSV row together with the header names, so a value can be read by column name
 * or by position.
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

        private int ColumnIndex(string column_name)
        {
            if (_columnNames == null)
                return -1;

            // Returns -1 when the name is not a header.
            return Array.IndexOf(_columnNames, column_name);
        }

        public string ColumnValue(string column_name)
        {
            return ColumnValue(ColumnIndex(column_name));
        }

        public string ColumnValue(int column_index)
        {
            // ElementAtOrDefault returns null for -1 or for an index past the end. A missing
            // column or a short row therefore yields null instead of throwing.
            return _columnValues?.ElementAtOrDefault(column_index);
        }
    }
}
