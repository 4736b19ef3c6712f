/*
 * Reads a whole delimited text file into memory as rows of CsvLineData. The options must be set
 * before OpenFile: the delimiter, whether blank lines are dropped, whether surrounding quotes are
 * removed and whether the first row names the columns. OpenFile parses the file with CsvParser,
 * filters and strips the lines, takes the header and builds the rows, replacing the rows from any
 * earlier call. Before a file is opened, Lines is null and LineCount is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    internal class CsvReader
    {
        private readonly ILogger _logger;

        private CsvLineData[] _csvLines;

        public string FilePath { get; private set; } = string.Empty;

        public CsvReader(ILogger logger)
        {
            _logger = logger;

            // HasHeaderRow is left at false.
            IgnoreBlankLines = true;
            RemoveQuotes = true;
            FileDelimiter = ",";
        }

        public string FileDelimiter { get; set; }

        public bool IgnoreBlankLines { get; set; }

        public bool RemoveQuotes { get; set; }

        public bool HasHeaderRow { get; set; }
        private static readonly string _quote = "\"";
        private static readonly string _escapedQuote = _quote + _quote;

        public ICsvLineData this[int index]
        {
            get
            {
                // ElementAtOrDefault yields null both before a file is opened and for an
                // out-of-range index, so either case throws NullReferenceException.
                var line = _csvLines?.ElementAtOrDefault(index);
                if (line == null)
                    throw new NullReferenceException("_csvLines is null");
                return line;
            }
        }

        public void OpenFile(string file_path)
        {
            OpenFile(file_path, Encoding.Default);
        }

        public void OpenFile(string file_path, Encoding encoding)
        {
            // FilePath is set before reading, so it holds the path even if reading then throws.
            FilePath = file_path;

            _logger.LogInformation("Reading lines from file: {0}", file_path);
            // The third argument lets a byte order mark override the given encoding; a null
            // encoding falls back to Encoding.Default.
            using (var text_reader = new StreamReader(file_path, encoding ?? Encoding.Default, true))
            {
                var parser = new CsvParser(text_reader, FileDelimiter);

                // ToArray must run inside the using block, because ParseLines reads only as it is
                // enumerated. A line is kept if it has more than one field or a first field that
                // is not whitespace. An empty line or a line of spaces is dropped, but a line
                // holding only a delimiter has two empty fields and is kept.
                var lines = IgnoreBlankLines
                    ? parser.ParseLines().Where(l => l.Length > 1 || !string.IsNullOrWhiteSpace(l.FirstOrDefault())).ToArray()
                    : parser.ParseLines().ToArray();

                // Quotes are stripped before the header is taken, so column names are stored
                // without their quotes.
                if (RemoveQuotes)
                    lines = lines.Select(StripSurroundingColumnStringsQuotes).ToArray();

                // With a header row the first kept line gives the names; a file with no lines gives
                // none.
                var column_names = HasHeaderRow && lines.Length > 0 ? lines[0] : Array.Empty<string>();
                var line_skips = HasHeaderRow ? 1 : 0;

                _csvLines = lines
                    .Skip(line_skips)
                    .Select(l => new CsvLineData(column_names, l))
                    .ToArray();
            }
        }

        private static string[] StripSurroundingColumnStringsQuotes(string[] line)
        {
            return line.Select(StripSurroundingQuotes).ToArray();
        }

        private static string StripSurroundingQuotes(string text)
        {
            if (! string.IsNullOrEmpty(text))
            {
                // Only a value of at least two characters that starts and ends with a quote
                // changes: "a""b" becomes a"b and "" becomes empty. A lone quote, or quotes only
                // inside the value, stay as they are.
                if (text.Length >= _escapedQuote.Length)
                {
                    if (text.StartsWith(_quote) && text.EndsWith(_quote))
                    {
                        text = text.Substring(_quote.Length, text.Length - _escapedQuote.Length);
                        return text.Replace(_escapedQuote, _quote);
                    }
                }
            }

            return text;
        }

        public int LineCount
        {
            get
            {
                return _csvLines?.Length ?? 0;
            }
        }

        public IEnumerable<ICsvLineData> Lines
        {
            get
            {
                return _csvLines;
            }
        }

        public static CsvReader Open(string file_path, bool has_header_row, bool ignore_blank_lines, bool remove_quotes, ILogger logger)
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
