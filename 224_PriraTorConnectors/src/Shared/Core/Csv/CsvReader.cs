/*
 * Loads a whole delimited file into memory as CsvLineData rows, optionally dropping blank lines,
 * removing surrounding quotes and treating the first row as column names. OpenFile parses eagerly
 * and replaces any earlier rows, and the indexer, LineCount and Lines read the stored rows
 * afterward.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Csv;

class CsvReader
{
    static readonly string _quote = "\"";
    static readonly string _escapedQuote = _quote + _quote;
    readonly ILogger _logger;
    CsvLineData[]? _csvLines;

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

    public int LineCount => _csvLines?.Length ?? 0;

    /// <summary>
    /// An out-of-range index also ends in this exception, since ElementAtOrDefault yields null.
    /// </summary>
    public ICsvLineData this[int index] => _csvLines?.ElementAtOrDefault(index) ??
                                           throw new NullReferenceException("_csvLines is null");

    public void OpenFile(string file_path)
    {
        OpenFile(file_path, Encoding.Default);
    }

    public void OpenFile(string file_path, Encoding encoding)
    {
        FilePath = file_path;

        _logger.LogInformation("Reading lines from file: {0}", file_path);

        using var stream = new System.IO.StreamReader(file_path, encoding ?? Encoding.Default, detectEncodingFromByteOrderMarks: true);
        var parser = new CsvParser(stream, FileDelimiter);

        // A line counts as blank when it has at most one field and that field is null, empty or
        // whitespace; a line of one space is dropped, but "," with two empty fields is kept.
        string[][] lines = IgnoreBlankLines ? [.. parser.ParseLines().Where(l => l.Length > 1 || !string.IsNullOrWhiteSpace(l.FirstOrDefault()))] : [.. parser.ParseLines()];

        if (RemoveQuotes)
        {
            lines = lines.Select(StripSurroundingColumnStringsQuotes).ToArray();
        }

        // With a header row, an empty file gives no column names and no lines.
        var column_names = HasHeaderRow && lines.Length > 0 ? lines[0] : [];

        // Every row shares the same header array, whose names have already lost their quotes when
        // RemoveQuotes is on; without a header row it is empty, so name lookups return null.
        _csvLines = [.. lines.Skip(HasHeaderRow ? 1 : 0).Select(l => new CsvLineData(column_names, l))];
    }

    static string[] StripSurroundingColumnStringsQuotes(string[] line)
    {
        return [.. line.Select(StripSurroundingQuotes)];
    }

    static string StripSurroundingQuotes(string text)
    {
        // Only fields at least two characters long that both start and end with a quote are
        // unwrapped, then doubled quotes inside collapse: the field "a""b" in surrounding quotes
        // becomes a"b.
        if (!string.IsNullOrEmpty(text) && text.Length >= _escapedQuote.Length)
        {
            if (text.StartsWith(_quote) && text.EndsWith(_quote))
            {
                text = text.Substring(_quote.Length, text.Length - _escapedQuote.Length);
                return text.Replace(_escapedQuote, _quote);
            }
        }

        return text;
    }

    /// <summary>
    /// Null until OpenFile has run.
    /// </summary>
    public IEnumerable<ICsvLineData> Lines => _csvLines!;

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
