/*
 * Loads a whole delimited file into memory and serves its rows by index or as a sequence. OpenFile
 * parses with CsvParser, then optionally drops blank rows, strips surrounding quotes and splits
 * off the header row. Every row shares the header names for lookup by name. Properties must be set
 * before OpenFile. Until it runs, Lines is null, LineCount is 0 and the indexer throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    internal class CsvReader
    {
        private readonly ILogger _logger;
        private static readonly string _quote = "\"";
        private static readonly string _escapedQuote = _quote + _quote;
        private CsvLineData[] _csvLines;

        public string FilePath { get; private set; } = string.Empty;

        public CsvReader(ILogger logger)
        {
            _logger = logger;
            IgnoreBlankLines = true;
            RemoveQuotes = true;
            FileDelimiter = ",";
        }
        
        public string FileDelimiter { get; set; }

        public bool IgnoreBlankLines { get; set; }

        public bool RemoveQuotes { get; set; }

        public bool HasHeaderRow { get; set; }

        /// <summary>
        /// An index outside the loaded rows also gives null from ElementAtOrDefault, so it throws
        /// the same exception.
        /// </summary>
        public ICsvLineData this[int index] => _csvLines?.ElementAtOrDefault(index) ?? throw new NullReferenceException("_csvLines is null");

        public void OpenFile(string file_path)
        {
            OpenFile(file_path, Encoding.Default);
        }

        public void OpenFile(string file_path, Encoding encoding)
        {
            FilePath = file_path;
            _logger.LogInformation("Reading lines from file: {0}", file_path);

            // The true argument lets a byte order mark in the file override the given encoding.
            using var text_reader = new StreamReader(file_path, encoding ?? Encoding.Default, true);
            var parser = new CsvParser(text_reader, FileDelimiter);
            // ToArray forces the lazy parse while the reader is still open. A row counts as blank
            // when it has at most one field and that field is empty or whitespace, so ',' with two
            // empty fields is kept. The test runs before quote removal, so a row holding only ""
            // is kept and becomes one empty field.
            var all_lines = IgnoreBlankLines ?
                parser.ParseLines().Where(l => l.Length > 1 || !string.IsNullOrWhiteSpace(l.FirstOrDefault())).ToArray() :
                parser.ParseLines().ToArray();
            
            if (RemoveQuotes)
            {
                all_lines = all_lines.Select(StripSurroundingColumnStringsQuotes).ToArray();
            }

            // A file with a header row but no lines left after blank-line filtering yields no
            // column names and no lines.
            var column_names = HasHeaderRow && all_lines.Length > 0 ? all_lines[0] : Array.Empty<string>();
            var values = all_lines.Skip(HasHeaderRow ? 1 : 0);

            _csvLines = values.Select(l => new CsvLineData(column_names, l)).ToArray();
        }

        private static string[] StripSurroundingColumnStringsQuotes(string[] line) =>
            line.Select(StripSurroundingQuotes).ToArray();

        /// <summary>
        /// Only a value at least two characters long that starts and ends with a quote is
        /// unwrapped, and then doubled quotes become single ones: "a""b" gives a"b. A value such as
        /// "a is returned unchanged.
        /// </summary>
        private static string StripSurroundingQuotes(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;

            if (text.Length >= _escapedQuote.Length && text.StartsWith(_quote) &&
                text.EndsWith(_quote))
            {
                text = text.Substring(_quote.Length, text.Length - _escapedQuote.Length);
                return text.Replace(_escapedQuote, _quote);
            }

            return text;
        }

        public int LineCount => _csvLines?.Length ?? 0;

        public IEnumerable<ICsvLineData> Lines => _csvLines;

        /// <summary>
        /// Uses the default ',' delimiter and Encoding.Default.
        /// </summary>
        public static CsvReader Open(
            string file_path,
            bool has_header_row,
            bool ignore_blank_lines,
            bool remove_quotes,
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
