/*
 * Gives access to one parsed CSV row by column index or, through a header array shared by all
 * rows, by column name.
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

            return Array.IndexOf(_columnNames, column_name);
        }

        public string ColumnValue(string column_name)
        {
            // An absent name or a missing header yields index -1, which ElementAtOrDefault turns
            // into null. An index past the end or a null value array also gives null. Names match
            // exactly, and the first duplicate wins.
            return ColumnValue(ColumnIndex(column_name));
        }

        public string ColumnValue(int column_index)
        {
            return _columnValues?.ElementAtOrDefault(column_index);
        }
    }
}
