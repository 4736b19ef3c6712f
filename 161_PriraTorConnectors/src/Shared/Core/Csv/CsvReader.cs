/*
 * Loads a whole delimited file into memory at once and exposes its rows as ICsvLineData,
 * optionally taking the first row as column names. OpenFile runs CsvParser over a StreamReader,
 * drops blank lines and strips surrounding quotes according to the flags, and then builds the row
 * objects. Set the flags and FileDelimiter before calling OpenFile, because they are read only
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    /// <summary>
    /// UADP csv with header row reader/parser
    /// </summary>
    internal class CsvReader
    {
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

        public string FilePath { get; private set; } = string.Empty;

        /// <summary>
        /// An index outside 0 to LineCount - 1, or a call before any file is opened, throws
        /// NullReferenceException.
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
            
            // true for detect encoding by StreamReader - which some .csv files are in UTF16 (Unicode)
            // a problem with delimiter parsing where the delimiter was not detected correctly
            // as it is reading a UTF16 file using the default UTF8 decoding.
            using (var file = new StreamReader(file_path, encoding ?? Encoding.Default, true)) 
            {
                var parser = new CsvParser(file, FileDelimiter);
                // ToArray runs the lazy parser before the using block disposes the reader. A line
                // counts as blank when it has no fields or a single whitespace-only field; a line
                // made only of delimiters has several fields and is kept.
                var lines = IgnoreBlankLines
                    ? parser.ParseLines().Where(l => l.Length > 1 || !string.IsNullOrWhiteSpace(l.FirstOrDefault())).ToArray()
                    : parser.ParseLines().ToArray();

                if (RemoveQuotes)
                {
                    lines = lines.Select(StripSurroundingColumnStringsQuotes).ToArray();
                }
            
                // With HasHeaderRow set, a file with no rows left gives no column names and no lines.
                string[] column_names = HasHeaderRow && lines.Length > 0 ? lines[0] : Array.Empty<string>();
                // Without a header row every row gets an empty column-name array, so lookups by
                // name return null and only access by index works.
                int skip_amount = HasHeaderRow ? 1 : 0;
                _csvLines = lines.Skip(skip_amount).Select(l => new CsvLineData(column_names, l)).ToArray();
            }
        }
        
        private static string[] StripSurroundingColumnStringsQuotes(string[] line)
        {
            return line.Select(StripSurroundingQuotes).ToArray();
        }

        private static readonly string _quote = "\"";
        private static readonly string _escapedQuote = _quote + _quote;

        /// <summary>
        /// Removes one quote from each end and then collapses doubled quotes, so "a""b" becomes a"b
        /// and "" becomes an empty string. A lone quote, or text not wrapped at both ends, is
        /// returned unchanged.
        /// </summary>
        private static string StripSurroundingQuotes(string text)
        {
            if (!string.IsNullOrEmpty(text) && text.Length >= _escapedQuote.Length && text.StartsWith(_quote) && text.EndsWith(_quote))
            {
                text = text.Substring(_quote.Length, text.Length - _escapedQuote.Length);
                return text.Replace(_escapedQuote, _quote);
            }
            return text;
        }

        public int LineCount => _csvLines?.Length ?? 0;

        /// <summary>
        /// Null until OpenFile has run.
        /// </summary>
        public IEnumerable<ICsvLineData> Lines => _csvLines;

        public static CsvReader Open(string file_path, bool has_header_row, bool ignore_blank_lines, bool remove_quotes, ILogger logger)
        {
            CsvReader reader = new CsvReader(logger)
            {
                HasHeaderRow = has_header_row,
                IgnoreBlankLines = ignore_blank_lines,
                RemoveQuotes = remove_quotes
            };

            reader.OpenFile(file_path);

            return reader;
        }

        private CsvLineData[] _csvLines;
        private readonly ILogger _logger;
    }
}
