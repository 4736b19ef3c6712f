/*
 * Loads a whole CSV file into memory with CsvParser and exposes its lines as ICsvLineData.
 * OpenFile parses with FileDelimiter, can drop blank lines and can strip surrounding quotes from
 * fields. When HasHeaderRow is set, it then takes the first remaining line as column names shared
 * by all later lines. Options are read only in OpenFile, so they must be set before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Csv;

internal class CsvReader
{
    private readonly ILogger _logger;

    private CsvLineData[] _csvLines;

    private static readonly string _quote = "\"";

    private static readonly string _escapedQuote = _quote + _quote;

    public string FilePath { get; private set; } = string.Empty;

    public CsvReader(ILogger logger)
    {
        this._logger = logger;

        this.IgnoreBlankLines = true;
        this.RemoveQuotes = true;
        this.FileDelimiter = ",";
    }

    public string FileDelimiter { get; set; }

    public bool IgnoreBlankLines { get; set; }
        
    public bool RemoveQuotes { get; set; }

    public bool HasHeaderRow { get; set; }

    public ICsvLineData this[int index]
    {
        get
        {
            // Before OpenFile runs, or for an index outside the data lines, this throws
            // NullReferenceException rather than returning null.
            var result = this._csvLines
                ?.ElementAtOrDefault(index);

            if (result == null)
            {
                throw new NullReferenceException($"_csvLines is null");
            }

            return result;
        }
    }

    public void OpenFile(string file_path)
    {
        this.OpenFile(file_path, Encoding.Default);
    }

    public void OpenFile(string file_path, Encoding encoding)
    {
        this.FilePath = file_path;

        this._logger.LogInformation("Reading lines from file: {0}", file_path);

        // The true argument lets StreamReader pick the encoding from a byte order mark, falling
        // back to the given or default encoding.
        using (var file = new StreamReader(file_path, encoding ?? Encoding.Default, true))
        {
            var csv_parser = new CsvParser(file, this.FileDelimiter);

            var lines = this.IgnoreBlankLines
                ? csv_parser.ParseLines()
                    .Where(l => l.Length > 1 || !string.IsNullOrWhiteSpace(l.FirstOrDefault()))
                    .ToArray()
                : csv_parser.ParseLines().ToArray();

            if (this.RemoveQuotes)
            {
                // Quotes are stripped before the header is taken, so column names are unquoted too
                // and lookups by name use the plain text.
                lines = lines.Select(StripSurroundingColumnStringsQuotes).ToArray();
            }

            // With HasHeaderRow set, an empty file gives no column names and no lines.
            var column_names = this.HasHeaderRow && lines.Length > 0 ? lines[0] : System.Array.Empty<string>();

            // Without a header row the column names are an empty array, so every lookup by name
            // returns null.
            this._csvLines = lines.Skip(this.HasHeaderRow ? 1 : 0)
                .Select(l => new CsvLineData(column_names, l))
                .ToArray();
        }
    }

    // when opening a file with the Microsoft StreamWriter the values saved in the CSV are double quoted
    private static string[] StripSurroundingColumnStringsQuotes(string[] line)
    {
        return line.Select(StripSurroundingQuotes).ToArray();
    }

    // from https://stackoverflow.com/questions/40699645/how-to-trim-double-quotation-marks-using-c-sharp
    private static string StripSurroundingQuotes(string text)
    {
        // The field "a""b", quotes included, becomes a"b; a lone quote character is shorter than
        // two characters and is returned unchanged.
        if (!string.IsNullOrEmpty(text) && text.Length >= _escapedQuote.Length && text.StartsWith(_quote) && text.EndsWith(_quote))
        {
            // remove quotes from the beginning and end
            text = text.Substring(_quote.Length, text.Length - _escapedQuote.Length);

            // replace escaped quotes with regular quotes
            return text.Replace(_escapedQuote, _quote);
        }

        return text;
    }

    public int LineCount => this._csvLines?.Length ?? 0;

    public IEnumerable<ICsvLineData> Lines => this._csvLines;

    /// <summary>
    /// This always opens with the default comma delimiter and Encoding.Default.
    /// </summary>
    public static CsvReader Open(string file_path, bool has_header_row, bool ignore_blank_lines, bool remove_quotes, ILogger logger)
    {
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
