/*
 * Reads a whole delimited file into memory as rows. OpenFile parses it with CsvParser and
 * FileDelimiter. It can drop blank rows, meaning rows with no fields or a single whitespace field;
 * a row such as "," is kept. It can also strip surrounding quotes, and it takes the first row as
 * column names shared by every other row when HasHeaderRow is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;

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
    /// Throws NullReferenceException both before any file is opened and for an index outside the
    /// rows, since ElementAtOrDefault then gives null.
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

        using StreamReader reader = new(file_path, encoding ?? Encoding.Default, true);
        var parser = new CsvParser(reader, FileDelimiter);

        //The ToArray call is important as we need to close the stream, lazy evaluation won't allow us to do this, if the ToArray doesn't occur we get file locks
        var lines =
            IgnoreBlankLines
                ? parser
                    .ParseLines()
                    .Where(l => (l.Length > 1) || !string.IsNullOrWhiteSpace(l.FirstOrDefault()))
                    .ToArray()
                : parser
                    .ParseLines()
                    .ToArray();
        // The parser keeps quote characters in fields, so they are removed here, field by field.
        if (RemoveQuotes)
        {
            lines = lines.Select(StripSurroundingColumnStringsQuotes).ToArray();
        }

        // With a header row, an empty file gives no column names and no lines.
        var column_names = HasHeaderRow && lines.Length > 0 ? lines[0] : Array.Empty<string>();
        // Skipping one row drops the header. Without a header the names array is empty, so name
        // lookups return null.
        var lines_to_skip = HasHeaderRow ? 1 : 0;
        _csvLines = lines
            .Skip(lines_to_skip)
            .Select(l => new CsvLineData(column_names, l))
            .ToArray();
    }

    private static string[] StripSurroundingColumnStringsQuotes(string[] line)
    {
        return line.Select(StripSurroundingQuotes).ToArray();
    }

    /// <summary>
    /// Only a field that both starts and ends with a quote changes: "a""b" becomes a"b, and ""
    /// becomes empty. A lone quote, of length 1, is left as is.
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

    /// <summary>
    /// Zero before any file is opened; Lines is null then.
    /// </summary>
    public int LineCount => _csvLines?.Length ?? 0;

    public IEnumerable<ICsvLineData> Lines => _csvLines;

    /// <summary>
    /// Sets the options before calling OpenFile, since OpenFile reads them; FileDelimiter stays at
    /// the default comma.
    /// </summary>
    public static CsvReader Open(string file_path, bool has_header_row, bool ignore_blank_lines, bool remove_quotes, ILogger logger)
    {
        var csv = new CsvReader(logger)
        {
            HasHeaderRow = has_header_row,
            IgnoreBlankLines = ignore_blank_lines,
            RemoveQuotes = remove_quotes
        };
        csv.OpenFile(file_path);
        return csv;
    }
}
