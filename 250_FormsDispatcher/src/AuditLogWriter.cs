/*
 * Writes a CSV audit trail of dispatched rows. Each row has one column per field mapping, resolved
 * through FieldMappingQuery, then a dispatch timestamp and the token and URL given for that row.
 * AppendHeader must be called once before any AppendRow so the header names line up with the
 * values.
 */
using CsvHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using Forms_Dispatcher.UI.Wpf.Main;

namespace Forms_Dispatcher
{
    internal class AuditLogWriter
    {
        private const string DATE_FORMAT = "yyyy-MM-dd' 'HH:mm:ss";
        private readonly CsvWriter _csvWriter;
        private readonly IReadOnlyList<MappingViewModel> _fieldMappings;

        public AuditLogWriter(TextWriter textWriter, IReadOnlyList<MappingViewModel> fieldMappings)
        {
            // Invariant culture keeps number and date formatting independent of the user's locale.
            _csvWriter = new CsvWriter(textWriter, CultureInfo.InvariantCulture, false);
            _fieldMappings = fieldMappings;
        }

        public void AppendHeader()
        {
            foreach (var mapping in _fieldMappings)
            {
                _csvWriter.WriteField(mapping.TargetField);
            }

            _csvWriter.WriteField("NORVETRA-Dispatched");
            _csvWriter.WriteField("NORVETRA-Token");
            _csvWriter.WriteField("NORVETRA-Url");
            _csvWriter.NextRecord();
        }

        public void AppendRow(DataRow row, string norvetraToken, string norvetraUrl)
        {
            var queryHandler = new FieldMappingQuery();
            foreach (var mapping in _fieldMappings)
            {
                var value = queryHandler.QueryValue(mapping, row);
                _csvWriter.WriteField(value);
            }

            // Local time with a four-digit year and a 24-hour clock, and a literal space between
            // date and time.
            _csvWriter.WriteField(DateTime.Now.ToString(DATE_FORMAT));
            _csvWriter.WriteField(norvetraToken);
            _csvWriter.WriteField(norvetraUrl);
            _csvWriter.NextRecord();
        }
    }
}
