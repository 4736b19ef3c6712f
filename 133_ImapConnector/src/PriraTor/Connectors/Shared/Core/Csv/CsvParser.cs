/*
 * Streaming parser that turns delimited text into one string array per row. ParseLines reads the
 * first character of each row, and ParseLine consumes the rest, including its line ending. The
 * IDelimiterMatcher may read further characters from the same reader to recognise a delimiter.
 * Quote characters stay in the field text and only toggle whether delimiters and line endings
 * count.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Connectors.Shared.Core.Csv;

internal class CsvParser
{
    private readonly ILogger _logger;
    private readonly TextReader _textReader;
    private readonly IDelimiterMatcher _delimiterMatcher;
    private readonly StringBuilder _fieldBuffer;
    private readonly List<string> _fields;
    private const int QuoteCode = 34;
    private const int NewLineCode = 10;
    private const int CrCode = 13;

    public CsvParser(ILogger logger, TextReader text_reader, char delimiter)
    {
        _logger = logger;
        _fieldBuffer = new StringBuilder();
        _fields = new List<string>();
        _textReader = text_reader;
        _delimiterMatcher = new SingleDelimiterMatcher(delimiter);
    }

    public CsvParser(TextReader text_reader, char delimiter)
        : this(NullLogger.Instance, text_reader, delimiter)
    {
    }

    public CsvParser(ILogger logger, TextReader text_reader, string delimiter)
    {
        _logger = logger;
        _fieldBuffer = new StringBuilder();
        _fields = new List<string>();
        // Delimiters longer than two characters need multi-character look-ahead that can be given
        // back, so the reader is wrapped.
        _textReader = delimiter.Length > 2 ? new ReadAheadTextReader(text_reader) : text_reader;
        _delimiterMatcher = CreateDelimiterMatcher(delimiter, _textReader);
    }

    public CsvParser(TextReader text_reader, string delimiter)
        : this(NullLogger.Instance, text_reader, delimiter)
    {
    }

    private static IDelimiterMatcher CreateDelimiterMatcher(string delimiter, TextReader text_reader)
    {
        var delimiter_length = delimiter.Length;

        switch (delimiter_length)
        {
            case 0:
                return new NullDelimiterMatcher();

            case 1:
                return new SingleDelimiterMatcher(delimiter[0]);

            case 2:
                return new TwoCharDelimiterMatcher(delimiter, text_reader);

            default:
                // The string constructor wraps the reader for every length above two, so from
                // there this check passes.
                var reader = text_reader as ReadAheadTextReader ?? throw new System.ArgumentException("ReadAheadTextReader text reader is required");
                return new MultiCharDelimiterMatcher(delimiter, reader);
        }
    }

    /// <summary>
    /// Lazy: each row is parsed as the caller enumerates. Parsing stops when Read returns -1, so a
    /// final line ending adds no empty row.
    /// </summary>
    public IEnumerable<string[]> ParseLines()
    {
        var letter_code = _textReader.Read();

        while (letter_code >= 0)
        {
            yield return ParseLine(letter_code);
            letter_code = _textReader.Read();
        }
    }

    private string[] ParseLine(int letter_code)
    {
        // The field list and buffer are reused across rows; ToArray gives each row its own array.
        _fields.Clear();
        _fieldBuffer.Clear();

        var is_in_quote = false;

        while (letter_code >= 0)
        {
            // A doubled quote inside a quoted field toggles twice and so stays in quote mode:
            // "a""b" stays one field, quotes and all.
            if (letter_code == QuoteCode)
            {
                _fieldBuffer.Append((char)letter_code);
                is_in_quote = !is_in_quote;
            }
            else if (is_in_quote)
            {
                // A line ending inside quotes is kept as Environment.NewLine, with a CRLF pair
                // collapsed to one.
                if (MatchesAnyLineEnding(letter_code))
                {
                    _fieldBuffer.AppendLine();
                }
                else
                {
                    _fieldBuffer.Append((char)letter_code);
                }
            }
            else if (_delimiterMatcher.IsMatch(letter_code))
            {
                AppendField();
            }
            else if (MatchesAnyLineEnding(letter_code))
            {
                break;
            }
            else
            {
                _fieldBuffer.Append((char)letter_code);
            }

            letter_code = _textReader.Read();
        }

        // Adds the last field. The check on _fields keeps a trailing delimiter meaningful, so a,b,
        // gives a, b and an empty field, while an empty line gives an empty array.
        if ((_fieldBuffer.Length > 0) || _fields.Any())
        {
            AppendField();
        }

        return _fields.ToArray();
    }

    private bool MatchesAnyLineEnding(int letter_code)
    {
        if (IsLineEndingCode(letter_code))
        {
            ReadOnlyLineEndingPair(letter_code);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Consumes the second character of a CRLF or LFCR pair, but not of CRCR or LFLF, which remain
    /// two line endings.
    /// </summary>
    private void ReadOnlyLineEndingPair(int letter_code)
    {
        var peek_code = _textReader.Peek();

        if (IsLineEndingCode(peek_code) && (letter_code != peek_code))
        {
            _textReader.Read();
        }
    }

    private bool IsLineEndingCode(int letter_code)
    {
        return (letter_code == NewLineCode) || (letter_code == CrCode);
    }

    private void AppendField()
    {
        _fields.Add(_fieldBuffer.ToString());
        _fieldBuffer.Clear();
    }
}
