namespace PriraTor.Connectors.Shared.Core.Csv;

using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Handles opening and reading a CSV (Comma Seperated Values) file
/// </summary>
internal class CsvReader
{
    private static readonly string _quote = "\"";

    private static readonly string _escapedQuote = _quote + _quote;
    
    private readonly ILogger _logger;

    /// <summary>
    /// Path to the CSV file
    /// </summary>
    public string FilePath { get; private set; } = string.Empty;

    private CsvLineData[]? _csvLines;

    public CsvReader(ILogger logger)
    {
        _logger = logger;
        IgnoreBlankLines = true;
        RemoveQuotes = true;
        FileDelimiter = ",";
    }

    /// <summary>
    /// The character used to separate the column values in each row of the CSV file. Defaults to a comma
    /// </summary>
    public string FileDelimiter { get; set; }

    /// <summary>
    /// Gets or sets whether to skip over blank lines in the CSV file before returning the next line. Defaults to True
    /// </summary>
    public bool IgnoreBlankLines { get; set; }

    /// <summary>
    /// Gets or sets whether to remove surrounding quotes from column values. Defaults to True
    /// </summary>
    public bool RemoveQuotes { get; set; }

    /// <summary>
    /// True if the first row of the CSV file contains the column names
    /// </summary>
    public bool HasHeaderRow { get; set; }

    /// <summary>
    /// Returns the ICsvLine at the specified index in the CSV file
    /// </summary>
    public ICsvLineData this[int index]
    {
        get
        {
            // An index outside the rows, or a call before OpenFile, raises the same exception.
            var csv_line = _csvLines?.ElementAtOrDefault(index);

            return csv_line ?? throw new NullReferenceException($"{nameof(_csvLines)} is null");
        }
    }

    /// <summary>
    /// Opens a CSV file, parses the contents and returns the lines in the file for reading
    /// </summary>
    /// <param name="file_path">Path to the CSV file</param>
    public void OpenFile(string file_path)
    {
        OpenFile(file_path, Encoding.Default);
    }

    /// <summary>
    /// Opens a CSV file, parses the contents and returns the lines in the file for reading
    /// </summary>
    /// <param name="file_path">Path to the CSV file</param>
    /// <param name="encoding">The encoding to read the file with</param>
    public void OpenFile(string file_path, Encoding encoding)
    {
        FilePath = file_path;
        _logger.LogInformation("Reading lines from file: {0}", file_path);

        using var stream_reader = new StreamReader(file_path, encoding, detectEncodingFromByteOrderMarks: true);

        var parser = new CsvParser(stream_reader, FileDelimiter);

        // A row is treated as blank only when it has a single field that is empty or whitespace; a
        // row like "," has two fields and is kept.
        var all_lines = IgnoreBlankLines
            ? parser
                .ParseLines()
                .Where(l => l.Length > 1 || !string.IsNullOrWhiteSpace(l.FirstOrDefault()))
                .ToArray()
            : parser.ParseLines().ToArray();

        if (RemoveQuotes)
        {
            all_lines = [.. all_lines
                .Select(StripSurroundingColumnStringsQuotes)];
        }

        // Read in the columns
        var column_names = HasHeaderRow && all_lines.Length > 0 ? all_lines[0] : [];

        // Read in remaining data lines
        _csvLines = all_lines
            .Skip(HasHeaderRow ? 1 : 0)
            .Select(line => new CsvLineData(column_names, line))
            .ToArray();
    }

    private static string[] StripSurroundingColumnStringsQuotes(string[] line)
    {
        return [.. line.Select(StripSurroundingQuotes)];
    }

    private static string StripSurroundingQuotes(string? text)
    {
        // Surrounding quotes will be removed and instances of double quotes within the quotes will be replaced with a single quote
        if (!string.IsNullOrEmpty(text) && text.Length >= _escapedQuote.Length && text.StartsWith(_quote) && text.EndsWith(_quote))
        {
            text = text.Substring(_quote.Length, text.Length - _escapedQuote.Length);
            return text.Replace(_escapedQuote, _quote);
        }

        // Fields from the parser are never null, so the null-forgiving return does not pass a null
        // on.
        return text!;
    }

    /// <summary>
    /// Returns the number of lines in the CSV file
    /// </summary>
    public int LineCount => _csvLines?.Length ?? 0;

    /// <summary>
    /// Returns an enumeration of CSV lines
    /// </summary>
    public IEnumerable<ICsvLineData> Lines => _csvLines!;

    /// <summary>
    /// Opens the specified CSV file and returns the data
    /// </summary>
    /// <param name="file_path">Path to the CSV file</param>
    /// <param name="has_header_row">True if the first row of the CSV file is a header row</param>
    /// <param name="ignore_blank_lines">Whether to skip over blank lines. Defaults to True</param>
    /// <param name="remove_quotes">Whether to remove surrounding quotes from column values. Defaults to True</param>
    /// <param name="logger">The logging interface</param>
    /// <returns>An enumeration containing the CSV data</returns>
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
