/*
 * Loads a whole delimited file into memory as CsvLineData rows. OpenFile parses every record, can
 * drop blank ones and strip surrounding quotes, and, when HasHeaderRow is set, uses the first
 * record left as the column names for every later row. The settings are read only in OpenFile, so
 * they must be set before it runs.
 */
using Microsoft.Extensions.Logging;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Csv;

internal class CsvReader
{
    #region Private member variable...

    private readonly ILogger _logger;
    private readonly static string _quote = "\"";
    private readonly static string _escapedQuote = $"{_quote}{_quote}";
    private CsvLineData[]? _csvLines;

    #endregion

    #region Properties...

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
    /// An index out of range and a reader not yet opened both throw NullReferenceException with
    /// this message.
    /// </summary>
    public ICsvLineData this[int index] =>
        _csvLines?.ElementAtOrDefault(index) ?? throw new NullReferenceException("_csvLines is null");
    #endregion

    #region Public functions...
    public void OpenFile(string file_path)
    {
        OpenFile(file_path, Encoding.Default);
    }

    public void OpenFile(string file_path, Encoding encoding)
    {
        FilePath = file_path;
        _logger.LogInformation("Reading lines from file: {0}", file_path);

        // The lazy parse is forced with ToArray before the reader is disposed at the end of the
        // method; byte order mark detection can override the given encoding.
        using var text_reader = new StreamReader(file_path, encoding ?? Encoding.Default, detectEncodingFromByteOrderMarks: true);
        var reader = new CsvParser(text_reader, FileDelimiter);
        // Keeps a record that has more than one field or a first field that is not whitespace; an
        // empty line or a line of spaces is dropped, while a line holding only a comma is kept.
        var all_lines = IgnoreBlankLines
            ? reader.ParseLines().Where(l => l.Length > 1 || !string.IsNullOrWhiteSpace(l.FirstOrDefault())).ToArray()
            : reader.ParseLines().ToArray();

        if (RemoveQuotes)
        {
            all_lines = all_lines.Select(StripSurroundingColumnStringsQuotes).ToArray();
        }

        // With a header row, a file with no lines at all gives no column names and no lines.
        var column_names = HasHeaderRow && all_lines.Length > 0 ? all_lines[0] : Array.Empty<string>();
        var start_index = HasHeaderRow ? 1 : 0;

        _csvLines = all_lines.Skip(start_index).Select(l => new CsvLineData(column_names, l)).ToArray();
    }

    private static string?[] StripSurroundingColumnStringsQuotes(string?[] line)
    {
        return line.Select(StripSurroundingQuotes).ToArray();
    }

    /// <summary>
    /// Removes one outer pair of quotes and then undoes doubled quotes, so "a""b" becomes a"b; a
    /// lone quote character is left as it is.
    /// </summary>
    private static string? StripSurroundingQuotes(string? text)
    {
        if (!string.IsNullOrEmpty(text) && 
            text.Length >= _escapedQuote.Length &&
            text.StartsWith(_quote) && text.EndsWith(_quote))
        {
            text = text.Substring(_quote.Length, text.Length - _escapedQuote.Length);
            return text.Replace(_escapedQuote, _quote);
        }

        return text;
    }

    public int LineCount => _csvLines?.Length ?? 0;
    /// <summary>
    /// Null until OpenFile has run; the header row is not included.
    /// </summary>
    public IEnumerable<ICsvLineData> Lines => _csvLines!;

    public static CsvReader Open(string file_path, bool has_header_row, bool ignore_blank_lines, bool remove_quotes,
        ILogger logger)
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

    #endregion
}
