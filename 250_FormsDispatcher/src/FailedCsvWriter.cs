/*
 * Writes DataRows to CSV: first a header of the given column names, then one line per row with
 * values taken in the same column order.
 */
using CsvHelper;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;

namespace Forms_Dispatcher
{
    internal class FailedCsvWriter
    {
        private readonly CsvWriter _csvWriter;
        private readonly IReadOnlyList<string> _columnNames;

        public FailedCsvWriter(TextWriter textWriter, IReadOnlyList<string> columnNames)
        {
            _csvWriter = new CsvWriter(textWriter, CultureInfo.InvariantCulture, false);
            _columnNames = columnNames;
        }

        public void AppendHeader()
        {
            foreach (var field in _columnNames)
            {
                _csvWriter.WriteField(field);
            }
            _csvWriter.NextRecord();
        }

        public void AppendRow(DataRow row)
        {
            foreach (var column in _columnNames)
            {
                // The DataRow indexer throws if a listed column is missing from the row's table; a
                // DBNull cell is written as an empty string.
                _csvWriter.WriteField(row[column]?.ToString());
            }
            _csvWriter.NextRecord();
        }
    }
}
