/*
 * Wraps one parsed row with the shared column-name array, so values can be read by header name or
 * by position. A name missing from the headers gives index -1, and ElementAtOrDefault turns any
 * out-of-range index into null, so a missing column reads as null instead of throwing.
 */
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    internal class CsvLineData : ICsvLineData
    {
        private readonly string[] _columnNames;
        private readonly string[] _columnValues;

        public CsvLineData(
            string[] columns,
            string[] values)
        {
            _columnNames = columns;
            _columnValues = values;
        }

        private int ColumnIndex(
            string column_name)
        {
            return _columnNames == null ? -1 : System.Array.IndexOf(_columnNames, column_name);
        }

        public string ColumnValue(
            string column_name)
        {
            return ColumnValue(ColumnIndex(column_name));
        }

        public string? ColumnValue(
            int column_index)
        {
            return _columnValues?.ElementAtOrDefault(column_index);
        }
    }
}
