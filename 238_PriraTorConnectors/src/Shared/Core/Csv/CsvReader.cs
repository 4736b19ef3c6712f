/*
 * Loads a whole delimited file into memory as CsvLineData rows, using CsvParser to split it and
 * then optionally dropping blank lines and stripping quotes. Set the delimiter and flags before
 * OpenFile, since they only take effect there; the indexer, Lines and LineCount have rows only
 * after it runs. With HasHeaderRow the first kept line supplies the column names shared by every
 * row and is not itself a row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    internal class CsvReader
    {
        private readonly ILogger _logger;

        private CsvLineData[]? _csvLines;

        private static readonly string _quote = @"""";
        private static readonly string _escapedQuote = _quote + _quote;

        public string FilePath { get; private set; } = string.Empty;

        public CsvReader(ILogger logger)
        {
            _logger = logger;
            // Defaults: skip blank lines, strip quotes and split on commas; HasHeaderRow stays
            // false.
            IgnoreBlankLines = true;
            RemoveQuotes = true;
            FileDelimiter = ",";
        }

        public string FileDelimiter { get; set; }

        public bool IgnoreBlankLines { get; set; }

        public bool RemoveQuotes { get; set; }

        public bool HasHeaderRow { get; set; }

        /// <summary>
        /// An index past the end gives null from ElementAtOrDefault and throws the same exception
        /// as an unopened reader.
        /// </summary>
        public ICsvLineData this[int index] => (_csvLines?.ElementAtOrDefault(index))
                                               ?? throw new NullReferenceException("_csvLines is null");

        public void OpenFile(
            string file_path)
        {
            OpenFile(file_path, Encoding.Default);
        }

        public void OpenFile(
            string file_path,
            Encoding encoding)
        {
            FilePath = file_path;

            _logger.LogInformation("Reading lines from file: {0}", file_path);

            // Byte-order-mark detection is on, so a BOM in the file takes precedence over the
            // encoding passed in.
            using var from_file = new StreamReader(file_path, encoding, true);

            var parser = new CsvParser(from_file, FileDelimiter);

            // A line is blank when it has no fields or a single whitespace-only field; a lone
            // comma gives two empty fields and is kept. Filtering comes before header selection,
            // so leading blank lines never become the header.
            var lines = IgnoreBlankLines ? parser.ParseLines().Where(l => l.Length > 1 || !string.IsNullOrWhiteSpace(l.FirstOrDefault())).ToArray() : parser.ParseLines().ToArray();

            if (RemoveQuotes)
            {
                lines = lines.Select(StripSurroundingColumnStringsQuotes).ToArray();
            }

            // With a header row, an empty file gives no column names and no lines.
            var columnNames = HasHeaderRow && lines.Length > 0 ? lines[0] : Array.Empty<string>();

            var offset = HasHeaderRow ? 1 : 0;
            _csvLines = lines.Skip(offset).Select(l => new CsvLineData(columnNames, l)).ToArray();
        }

        private static string[] StripSurroundingColumnStringsQuotes(
            string[] line)
        {
            return line.Select(StripSurroundingQuotes).ToArray();
        }

        private static string StripSurroundingQuotes(
            string text)
        {
            // Only text at least two characters long that starts and ends with a quote changes:
            // "a""b" becomes a"b, "" becomes empty, and a lone " is left as is.
            if (string.IsNullOrEmpty(text) || text.Length < _escapedQuote.Length || !text.StartsWith(_quote)
                || !text.EndsWith(_quote)) return text;
            // Remove surrounding quotes
            text = text.Substring(_quote.Length, text.Length - _escapedQuote.Length);

            // Replace double quotes with single quotes
            return text.Replace(_escapedQuote, _quote);
        }

        public int LineCount => _csvLines?.Length ?? 0;

        public IEnumerable<ICsvLineData> Lines => _csvLines!;

        /// <summary>
        /// Uses the default comma delimiter and default encoding; only the three flags can be set
        /// here.
        /// </summary>
        public static CsvReader Open(
            string file_path,
            bool has_header_row,
            bool ignore_blank_lines,
            bool remove_quotes,
            ILogger logger)
        {
            var csvReader = new CsvReader(logger)
            {
                HasHeaderRow = has_header_row,
                IgnoreBlankLines = ignore_blank_lines,
                RemoveQuotes = remove_quotes
            };

            csvReader.OpenFile(file_path);

            return csvReader;
        }
    }
}
