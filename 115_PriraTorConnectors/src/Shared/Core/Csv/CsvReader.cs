/*
 * Loads a whole delimited text file into memory in one call and exposes its rows as ICsvLineData.
 * OpenFile streams the file through CsvParser with FileDelimiter, optionally drops blank rows and
 * strips surrounding quotes, then takes the first row as column names when HasHeaderRow is set.
 * The options must be set before OpenFile, since they are applied only while it runs; Open does
 * this in one step but leaves the delimiter at a comma.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    internal class CsvReader
    {
        private readonly static String _quote = "\"";
        private readonly static String _escapedQuote = _quote + _quote;

        private readonly ILogger _logger;

        private CsvLineData[]? _csvLines;

        public String FilePath { get; private set; } = String.Empty;

        public CsvReader(ILogger logger)
        {
            _logger = logger;
            IgnoreBlankLines = true;
            RemoveQuotes = true;
            FileDelimiter = ","; // default to comma
        }

        public String FileDelimiter { get; set; }

        public Boolean IgnoreBlankLines { get; set; }

        public Boolean RemoveQuotes { get; set; }

        public Boolean HasHeaderRow { get; set; }

        public ICsvLineData this[Int32 index]
        {
            get
            {
                // An index outside the loaded rows, or any call made before OpenFile, yields null
                // here and ends in the NullReferenceException below.
                var l = _csvLines?.ElementAtOrDefault(index);
                if (l == null)
                    throw new NullReferenceException($"{nameof(_csvLines)} is null");

                return l;
            }
        }


        public void OpenFile(String file_path)
        {
            OpenFile(file_path, Encoding.Default);
        }

        public void OpenFile(String file_path, Encoding encoding)
        {
            FilePath = file_path;

            _logger.LogInformation("Reading lines from file: {0}", file_path);

            // The true argument lets a byte order mark in the file override the given encoding.
            using (var reader_stream = new StreamReader(file_path, encoding ?? Encoding.Default, true))
            {
                // A row counts as blank when the parser returns no fields or a single
                // whitespace-only field; a row such as "," parses to two empty fields and is kept.
                var parser = new CsvParser(reader_stream, FileDelimiter);

                // parse... ignoring blank lines if configured
                var lines = IgnoreBlankLines
                    ? parser.ParseLines().Where(l => l.Length > 1 || !String.IsNullOrWhiteSpace(l.FirstOrDefault())).ToArray()
                    : parser.ParseLines().ToArray();

                // remove starting and trailing quotes (if present) if configured
                if (RemoveQuotes)
                    lines = lines.Select(StripSurroundingColumnStringsQuotes).ToArray();

                // With a header row, an empty file gives no names. Without one, the names are
                // empty and only index lookup works.
                String[] column_names = HasHeaderRow && lines.Length > 0 ? lines[0] : [];
                // Skipping the header keeps row indexes zero-based on data rows, and every row
                // shares the same column_names array.
                _csvLines = lines.Skip(HasHeaderRow ? 1 : 0).Select(l => new CsvLineData(column_names, l)).ToArray();
            }
        }

        private static String[] StripSurroundingColumnStringsQuotes(String[] line)
        {
            return line.Select(StripSurroundingQuotes).ToArray();
        }

        private static String StripSurroundingQuotes(String text)
        {
            // At least two characters are needed, so a lone quote is left alone; the field "a""b"
            // with its outer quotes becomes a"b.
            if (!String.IsNullOrEmpty(text) && text.Length >= _escapedQuote.Length && text.StartsWith(_quote) && text.EndsWith(_quote))
            {
                text = text.Substring(_quote.Length, text.Length - _escapedQuote.Length);
                return text.Replace(_escapedQuote, _quote);
            }

            return text;
        }

        public Int32 LineCount => _csvLines?.Length ?? 0;

        /// <summary>
        /// Before OpenFile this is null despite the non-null type.
        /// </summary>
        public IEnumerable<ICsvLineData> Lines => _csvLines!;

        public static CsvReader Open(
            String file_path, 
            Boolean has_header_row, 
            Boolean ignore_blank_lines, 
            Boolean remove_quotes, 
            ILogger logger)
        {
            var reader = new CsvReader(logger)
            {
                HasHeaderRow = has_header_row,
                IgnoreBlankLines = ignore_blank_lines,
                RemoveQuotes = remove_quotes
            };

            reader.OpenFile(file_path);

            return reader;
        }
    }
}
