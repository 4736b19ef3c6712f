using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    /// <summary>
    /// Loads the whole file in OpenFile; the indexer and Lines then read from that in-memory
    /// snapshot.
    /// </summary>
    internal class CsvReader
    {
        private readonly ILogger _logger;
        private CsvLineData[] _csvLines;
        private static readonly string _quote = "\"";
        /// <summary>
        /// A doubled quote is the escape inside a quoted field, e.g. "a""b" becomes a"b.
        /// </summary>
        private static readonly string _escapedQuote = $"{_quote}{_quote}";

        public CsvReader(ILogger logger)
        {
            _logger = logger;
            IgnoreBlankLines = true;
            RemoveQuotes = true;
            FileDelimiter = ",";
        }

        /// <summary>
        ///     Gets or sets the file delimiter.
        /// </summary>
        /// <value>
        ///     The file delimiter.
        /// </value>
        public string FileDelimiter { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether [ignore blank lines].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [ignore blank lines]; otherwise, <c>false</c>.
        /// </value>
        public bool IgnoreBlankLines { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether [remove quotes].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [remove quotes]; otherwise, <c>false</c>.
        /// </value>
        public bool RemoveQuotes { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the first row of the file is a header row.
        /// </summary>
        /// <value>
        ///     <c>true</c> if there is a header row otherwise, <c>false</c>
        /// </value>
        public bool HasHeaderRow { get; set; }

        /// <summary>
        ///     Gets the <see cref="ICsvLineData" /> at the specified index.
        /// </summary>
        /// <value>
        ///     The <see cref="ICsvLineData" />.
        /// </value>
        /// <param name="index">The index.</param>
        /// <exception cref="System.NullReferenceException">_csvLines is null</exception>
        public ICsvLineData this[int index]
        {
            get
            {
                // Both an unopened reader and an index out of range throw here.
                var line = _csvLines?.ElementAtOrDefault(index);
                if (line == null)
                    throw new NullReferenceException("_csvLines is null");
                return line;
            }
        }

        /// <summary>
        ///     Opens the file.
        /// </summary>
        /// <param name="file_path">The file_path.</param>
        public void OpenFile(string file_path)
        {
            // On .NET 9 Encoding.Default is UTF-8, unless a byte order mark says otherwise.
            OpenFile(file_path, Encoding.Default);
        }

        /// <summary>
        ///     Opens the file.
        /// </summary>
        /// <param name="file_path">The file_path.</param>
        /// <param name="encoding">The encoding of the file.</param>
        public void OpenFile(string file_path, Encoding encoding)
        {
            FilePath = file_path;

            _logger.LogInformation("Reading lines from file: {0}", file_path);

            // Byte order mark detection is on, so a BOM overrides the given encoding.
            using var file_stream = new StreamReader(file_path, encoding ?? Encoding.Default, true);

            // FileDelimiter is read here, so it must be set before OpenFile.
            var csv_parser = new CsvParser(file_stream, FileDelimiter);
            var all_lines = csv_parser.ParseLines();

            // Get rid of blanks
            IEnumerable<string[]> processed_lines;
            // A line counts as blank only when it has at most one field and that field is null or
            // whitespace, so a line of just "," is kept. ToArray materialises the lazy parse
            // before the reader is disposed.
            if (IgnoreBlankLines)
                processed_lines = all_lines.Where(
                        l => l.Length > 1 || !string.IsNullOrWhiteSpace(l.FirstOrDefault()))
                    .ToArray();
            else
                processed_lines = all_lines.ToArray();

            // Runs before the header is taken, so column names are unquoted too.
            if (RemoveQuotes)
                processed_lines = processed_lines.Select(StripSurroundingColumnStringsQuotes).ToArray();

            // With a header row, a file with no remaining lines gives no column names and no lines.
            var column_names = HasHeaderRow ? processed_lines.FirstOrDefault() ?? Array.Empty<string>() : Array.Empty<string>();

            // Every row shares the same column_names array. A row shorter than the header returns
            // null for the missing columns.
            _csvLines = processed_lines.Skip(HasHeaderRow ? 1 : 0)
                .Select(l => new CsvLineData(column_names, l)).ToArray();
        }

        /// <summary>
        ///     Strips the surrounding columns string quotes.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <returns></returns>
        private static string[] StripSurroundingColumnStringsQuotes(string[] line)
        {
            return line.Select(StripSurroundingQuotes).ToArray();
        }

        /// <summary>
        ///     Strips the surrounding quotes.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        private static string StripSurroundingQuotes(string text)
        {
            // Only a field that both starts and ends with a quote is stripped. A lone quote is
            // left alone because the length must be at least two, and a field of two quotes
            // becomes empty.
            if (!string.IsNullOrEmpty(text)
                && text.Length >= _escapedQuote.Length
                && text.StartsWith(_quote) && text.EndsWith(_quote))
            {
                // Removes exactly one quote at each end: Substring(1, length - 2).
                text = text.Substring(_quote.Length, text.Length - _escapedQuote.Length);
                return text.Replace(_escapedQuote, _quote);
            }

            return text;
        }

        /// <summary>
        ///     Gets the count of lines in the CSV file.
        /// </summary>
        /// <value>
        ///     The line count.
        /// </value>
        public int LineCount => _csvLines?.Length ?? 0;

        /// <summary>
        ///     Gets all the lines.
        /// </summary>
        /// <value>
        ///     The lines.
        /// </value>
        public IEnumerable<ICsvLineData> Lines => _csvLines;

        /// <summary>
        ///     Gets the path of the CSV file.
        /// </summary>
        /// <value>
        ///     The file path.
        /// </value>
        public string FilePath { get; private set; } = string.Empty;


        /// <summary>
        ///     Opens the specified CSV file.
        /// </summary>
        /// <param name="file_path">The CSV file path.</param>
        /// <param name="has_header_row">
        ///     Set to <c>true</c> if the file contains a header row, or <c>false</c> if there is no header
        ///     row.
        /// </param>
        /// <param name="ignore_blank_lines">
        ///     Set to <c>true</c> to ignore blank lines, or <c>false</c> to read all lines regardless of
        ///     whether they are blank.
        /// </param>
        /// <param name="remove_quotes">
        ///     Set to <c>true</c> to remove surrounding quote characters from all column values, or
        ///     <c>false</c> to leave all column values unchanged.
        /// </param>
        /// <param name="logger"></param>
        /// <returns>
        ///     An initialized <see cref="CsvReader" /> instance that can be used for reading data from the specified CSV
        ///     file.
        /// </returns>
        public static CsvReader Open(string file_path, bool has_header_row, bool ignore_blank_lines, bool remove_quotes, ILogger logger)
        {
            // Always uses the default comma delimiter and the default encoding.
            var csv_reader = new CsvReader(logger)
            {
                HasHeaderRow = has_header_row,
                IgnoreBlankLines = ignore_blank_lines,
                RemoveQuotes = remove_quotes
            };
            csv_reader.OpenFile(file_path);

            return csv_reader;
        }
    }
}
