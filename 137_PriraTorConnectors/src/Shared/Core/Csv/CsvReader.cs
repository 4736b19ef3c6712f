using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    /// <summary>
    /// Opens a CSV file and provides services to read the column values
    ///
    /// Only supports reading from .csv files.
    /// </summary>
    internal partial class CsvReader
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Stays null until OpenFile runs. Until then LineCount is 0 and Lines is null.
        /// </summary>
        private CsvLineData[] _csvLines;

        private static readonly string _quote = "\"";
        private static readonly string _escapedQuote = $"{_quote}{_quote}";

        public CsvReader(ILogger logger)
        {
            _logger = logger;
            IgnoreBlankLines = true;
            RemoveQuotes = true;
            FileDelimiter = ",";
        }

        /// <summary>
        /// Delimiter that separates column values within a line
        /// </summary>
        public string FileDelimiter { get; set; }

        /// <summary>
        /// Ignore blank lines in the file (default is true)
        /// </summary>
        public bool IgnoreBlankLines { get; set; }

        /// <summary>
        /// Remove any surrounding double quotes that has been added to each value in the file (default is true)
        /// </summary>
        public bool RemoveQuotes { get; set; }

        /// <summary>
        /// File path to the source CSV file
        /// </summary>
        public string FilePath { get; private set; } = string.Empty;

        /// <summary>
        /// When set to true the first line is treated as a header containing the column names
        /// and the first line is removed for column data operations
        /// </summary>
        public bool HasHeaderRow { get; set; } = false;

        /// <summary>
        /// Count of lines in source text
        /// </summary>
        public int LineCount => _csvLines?.Length ?? 0;

        /// <summary>
        /// Lines of data where each item is a line with one or more string values
        /// </summary>
        public IEnumerable<ICsvLineData> Lines => _csvLines;

        /// <summary>
        /// Map the controller to the line using the indexer
        /// </summary>
        /// <param name="index">Index of the line</param>
        public ICsvLineData this[int index] => _csvLines?.ElementAtOrDefault(index) ?? throw new System.NullReferenceException("_csvLines is null");

        /// <summary>
        /// Open a CSV file
        /// </summary>
        /// <param name="file_path">Full path to the file</param>
        public void OpenFile(string file_path)
        {
            OpenFile(file_path, Encoding.Default);
        }

        /// <summary>
        /// Open a CSV file
        /// </summary>
        /// <param name="file_path">Full path to the file</param>
        /// <param name="encoding">Character encoding to use when reading in the file</param>
        public void OpenFile(string file_path, Encoding encoding)
        {
            FilePath = file_path;

            _logger.LogInformation("Reading lines from file: {0}", file_path);

            // The final argument lets a byte order mark override the encoding passed in.
            using (var reader = new StreamReader(file_path, encoding ?? Encoding.Default, true))
            {
                var parser = new CsvParser(reader, FileDelimiter);

                // remove blank lines if selected
                string[][] lines = (IgnoreBlankLines)
                    ? parser.ParseLines().Where(l => l.Length > 1 || !string.IsNullOrWhiteSpace(l.FirstOrDefault())).ToArray()
                    : parser.ParseLines().ToArray();

                // remove heading quotes if selected
                if (RemoveQuotes)
                {
                    // Quotes are stripped after parsing because the parser leaves them in the
                    // field text.
                    lines = lines.Select(StripSurroundingColumnStringsQuotes).ToArray();
                }

                // use first line as column names
                string[] column_names = HasHeaderRow && lines.Length > 0 ? lines[0] : Array.Empty<string>();
                int start_index = HasHeaderRow ? 1 : 0;

                // Every line shares the same header array, so lookup by name is case sensitive and
                // matches the first header only.
                _csvLines = lines.Skip(start_index).Select(l => new CsvLineData(column_names, l)).ToArray();
            }
        }

        /// <summary>
        /// Check for and remove surrounding quotes for each column from the line
        /// </summary>
        private static string[] StripSurroundingColumnStringsQuotes(string[] line)
        {
            return line.Select(StripSurroundingQuotes).ToArray();
        }

        /// <summary>
        /// Strip any surronding quotes from a text string if they are present
        /// </summary>
        private static string StripSurroundingQuotes(string text)
        {
            // Only text of at least two characters that both starts and ends with a quote is
            // stripped. The single-character value " is left unchanged.
            if (!string.IsNullOrEmpty(text) && text.Length >= _escapedQuote.Length && text.StartsWith(_quote) && text.EndsWith(_quote))
            {
                // For example, "a""b" becomes a""b and then a"b once the doubled quotes are
                // collapsed.
                text = text.Substring(_quote.Length, text.Length - _escapedQuote.Length);
                return text.Replace(_escapedQuote, _quote);
            }
            return text;
        }

        public static CsvReader Open(string file_path, bool has_header_row, bool ignore_blank_lines, bool remove_quotes, ILogger logger)
        {
            var reader = new CsvReader(logger)
            {
                HasHeaderRow = has_header_row,
                IgnoreBlankLines = ignore_blank_lines,
                RemoveQuotes = remove_quotes
            };
            // Reads with Encoding.Default and the default comma delimiter.
            reader.OpenFile(file_path);
            return reader;
        }
    }
}
