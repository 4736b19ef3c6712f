/*
 * Reads a whole delimited file into memory as CsvLineData rows, using CsvParser with the
 * configured delimiter. OpenFile can drop blank rows and strip one pair of surrounding quotes from
 * each field, unescaping doubled quotes. When HasHeaderRow is set it uses the first row as column
 * names. The settings must be assigned before OpenFile, because rows are parsed once and stored.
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
    private static readonly string _quote = "\"";
    private static readonly string _escapedQuote = _quote + _quote;

    private readonly ILogger _logger;
    private CsvLineData[]? _csvLines;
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
    /// An index past the end, or any index before a file is opened, throws NullReferenceException
    /// rather than an index exception.
    /// </summary>
    public ICsvLineData this[int index] => (_csvLines?.ElementAtOrDefault(index)) ??
                                           throw new NullReferenceException("_csvLines is null");


    public void OpenFile(string file_path)
    {
        OpenFile(file_path, Encoding.Default);
    }

    public void OpenFile(string file_path, Encoding encoding)
    {
        FilePath = file_path;

        _logger.LogInformation("Reading lines from file: {0}", file_path);

        // Without a byte order mark, the given encoding decodes the text, or Encoding.Default when
        // the encoding is null.
        using (var reader = new StreamReader(file_path, encoding ?? Encoding.Default, detectEncodingFromByteOrderMarks: true))
        {
            var parser = new CsvParser(reader, FileDelimiter);

            // A row counts as blank when it has at most one field and that field is null, empty or
            // whitespace, so a line holding only a comma, which has two empty fields, is kept.
            var rows = IgnoreBlankLines
                ? parser.ParseLines()
                    .Where(l => l.Length > 1 || !String.IsNullOrWhiteSpace(l.FirstOrDefault()))
                    .ToArray()
                : parser.ParseLines().ToArray();

            if (RemoveQuotes)
            {
                rows = rows.Select(StripSurroundingColumnStringsQuotes).ToArray();
            }

            // An empty file gives no column names and no lines when HasHeaderRow is set.
            var column_names = HasHeaderRow && rows.Length > 0 ? rows[0] : Array.Empty<string>();
            // Skipping the header row makes the first data row index zero of the indexer.
            var row_index = HasHeaderRow ? 1 : 0;

            _csvLines = rows
                .Skip(row_index)
                .Select(l => new CsvLineData(column_names, l))
                .ToArray();
        }
    }

    private static string[] StripSurroundingColumnStringsQuotes(string[] line)
    {
        return line.Select(StripSurroundingQuotes).ToArray();
    }

    private static string StripSurroundingQuotes(string? text)
    {
        if (!String.IsNullOrEmpty(text) && text.Length >= _escapedQuote.Length)
        {
            if (text.StartsWith(_quote) && text.EndsWith(_quote))
            {
                // Example: the field "a""b" becomes a"b; the outer quotes are removed and the
                // inner doubled quote collapses to one, while a field of just "" becomes empty.
                text = text.Substring(_quote.Length, text.Length - _escapedQuote.Length);
                return text.Replace(_escapedQuote, _quote);
            }
        }

        return text!;
    }

    public int LineCount => _csvLines?.Length ?? 0;

    /// <summary>
    /// Is null until OpenFile has run.
    /// </summary>
    public IEnumerable<ICsvLineData> Lines => _csvLines!;


    public static CsvReader Open(string file_path, bool has_header_row, bool ignore_blank_lines, bool remove_quotes,
        ILogger logger)
    {
        var output = new CsvReader(logger)
        {
            HasHeaderRow = has_header_row,
            IgnoreBlankLines = ignore_blank_lines,
            RemoveQuotes = remove_quotes
        };

        output.OpenFile(file_path);

        return output;
    }
}
