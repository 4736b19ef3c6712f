/*
 * Reads a whole CSV file into memory as an array of row objects. Blank lines can be dropped,
 * quotes stripped and a header row taken as column names. OpenFile reads the option properties
 * when it runs, so they must be set before it is called. Changing them later has no effect until
 * the file is opened again. The static Open sets the options first and then opens the file.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Data.Parsing.Csv;
using System.IO;
using System.Text;
using PriraTor.Primitives.Extensions;

namespace PriraTor.Desktop.Logging.UI.Logger.Csv
{
    internal class CsvReader
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Null until OpenFile runs.
        /// </summary>
        private CsvLineData[] _csvLines;

        public string FilePath { get; private set; } = string.Empty;

        public CsvReader(ILogger logger)
        {
            _logger = logger;
            IgnoreBlankLines = true;
            RemoveQuotes = true;
            FileDelimiter = ",";
        }

        /// <summary>
        /// The delimiter used in the csv file
        /// </summary>
        public string FileDelimiter { get; set; }

        public bool IgnoreBlankLines { get; set; }

        public bool RemoveQuotes { get; set; }

        public bool HasHeaderRow { get; set; }

        /// <summary>
        /// An out-of-range index and a reader that was never opened both end in this exception.
        /// </summary>
        public ICsvLineData this[int index] =>
            _csvLines?.ElementAtOrDefault(index) ?? throw new NullReferenceException("_csvLines is null");

        public void OpenFile(string file_path)
        {
            OpenFile(file_path, Encoding.Default);
        }

        public void OpenFile(string file_path, Encoding encoding)
        {
            FilePath = file_path;
            
            _logger.LogInformation("Reading lines from file: {0}", file_path);
            // The final true makes StreamReader detect the encoding from a byte order mark,
            // falling back to the given one.
            using var reader = new StreamReader(file_path, encoding ?? Encoding.Default, true);
            var csv_parser = new CsvParser(reader, FileDelimiter);

            // A row is dropped only when it has a single field that is empty or whitespace. So
            // [""] is removed but ["", ""] is kept.
            var parsed_lines = IgnoreBlankLines 
                ? csv_parser.ParseLines().Where(l => l.Length > 1 || !string.IsNullOrWhiteSpace(l.FirstOrDefault())).ToArray() 
                : csv_parser.ParseLines().ToArray();


            if (RemoveQuotes)
                parsed_lines = parsed_lines.Select(StripSurroundingQuotes).ToArray();

            // Remove first row if header row
            var column_names = HasHeaderRow && parsed_lines.Length > 0 ? parsed_lines[0] : [];
            // Every row shares the same header array. With no header row that array is empty, so
            // lookups by name return null.
            _csvLines = parsed_lines.Skip(HasHeaderRow ? 1 : 0).Select(l => new CsvLineData(column_names, l)).ToArray();
        }

        private static string[] StripSurroundingQuotes(string[] line)
        {
            return line.Select(column => column.StripSurroundingQuotes()).ToArray();
        }

        /// <summary>
        /// Gives 0 before any file has been opened, while Lines gives null.
        /// </summary>
        public int LineCount => _csvLines?.Length ?? 0;

        public IEnumerable<ICsvLineData> Lines => _csvLines;

        public static CsvReader Open(string file_path, bool has_header_row, bool ignore_blank_lines,
            bool remove_quotes, ILogger logger)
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
