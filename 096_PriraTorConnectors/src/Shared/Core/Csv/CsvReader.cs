using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.Csv;

internal class CsvReader
{
    /// <summary>
    /// Quote stripping works on parser output, where the surrounding quotes and doubled inner
    /// quotes are still present.
    /// </summary>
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

    /// <summary>
    /// Whether the parsed CSV file contains a header row.
    /// A resulting <see cref="ICsvLineData"/> object will include the column names.
    /// </summary>
    public bool HasHeaderRow { get; set; }

    /// <summary>
    /// An out-of-range index also reaches this throw, since ElementAtOrDefault returns null, even
    /// though the message names only the array.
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

        // Open a file stream and discard the BOM (Byte Order Mark) at the start of the file, if it exists.
        // Use a StreamReader as they have fast in memory buffering - important for large files.
        using var fileStream = new StreamReader(file_path, encoding ?? Encoding.Default, true);
        var parser = new CsvParser(fileStream, FileDelimiter);

        var lines = IgnoreBlankLines
            ? parser.ParseLines()
                .Where(l => l.Length > 1 || !string.IsNullOrWhiteSpace(l.FirstOrDefault()))
                .ToArray()
            : parser.ParseLines().ToArray();

        if (RemoveQuotes)
        {
            lines = lines.Select(StripSurroundingColumnStringsQuotes).ToArray();
        }

        // With a header row, an empty file gives no column names and no lines.
        var columnNames = HasHeaderRow && lines.Length > 0 ? lines[0] : [];
        var offset = HasHeaderRow ? 1 : 0;
        // All rows share one column-name array; rows without a header get an empty array, so
        // lookups by name return null.
        _csvLines = lines.Skip(offset)
            .Select(l => new CsvLineData(columnNames, l))
            .ToArray();
    }

    private static string[] StripSurroundingColumnStringsQuotes(string[] line)
    {
        return line.Select(StripSurroundingQuotes).ToArray();
    }

    private static string StripSurroundingQuotes(string text)
    {
        // A value made of a single quote character is excluded by the length check, so it is not
        // treated as a quoted string.
        if (!string.IsNullOrEmpty(text) &&
            text.Length >= _escapedQuote.Length &&
            text.StartsWith(_quote) &&
            text.EndsWith(_quote))
        {
            // "\"a\"\"b\"" becomes a"b: the outer quotes are dropped, then each doubled quote is
            // collapsed to one.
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
        var reader = new CsvReader(logger)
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
