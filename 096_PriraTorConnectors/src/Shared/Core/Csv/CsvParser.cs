/*
 * Splits text from a TextReader into rows of string fields, reading one character at a time and
 * honouring double-quoted fields that may hold the delimiter or line breaks. Delimiter detection
 * is handed to a matcher chosen by delimiter length. The two- and multi-character matchers consume
 * their extra characters from the same reader the parser reads, so both must share one reader.
 * ParseLines reads the first character of each row and passes it to ParseLine, which keeps reading
 * until an unquoted line ending or the end of input. Quote characters are kept in the field text,
 * and the buffers are reused while each row comes back as a new array.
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
    public CsvParser(ILogger logger, TextReader text_reader, char delimiter)
    {
        _logger = logger;
        _fieldBuffer = new StringBuilder();
        _fields = new List<string>();
        _textReader = text_reader;
        // The char overload always uses a single-character matcher on the reader as given, so it
        // never needs read-ahead.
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

        if (delimiter.Length > 2)
        {
            // delimiters of 3 or more characters require a read ahead buffer
            _textReader = new ReadAheadTextReader(text_reader);
        }
        else
        {
            _textReader = text_reader;
        }

        // The matcher gets _textReader, the wrapped reader when there is one, so its peeks and
        // reads move the same position the parser reads from.
        _delimiterMatcher = CreateDelimiterMatcher(delimiter, _textReader);
    }

    public CsvParser(TextReader text_reader, string delimiter)
        : this(NullLogger.Instance, text_reader, delimiter)
    {
    }

    private static IDelimiterMatcher CreateDelimiterMatcher(string delimiter, TextReader text_reader)
    {
        switch (delimiter.Length)
        {
            case 0:
                // With no delimiter nothing ever splits, so each row comes back as a single field.
                return new NullDelimiterMatcher();
            case 1:
                return new SingleDelimiterMatcher(delimiter[0]);
            case 2:
                return new TwoCharDelimiterMatcher(delimiter, text_reader);
            // Reached only for lengths of 3 or more, where the constructor has already wrapped the
            // reader, so the cast succeeds on that path.
            default:
                // Multiple character detected
                var readAheadtextReader = text_reader as ReadAheadTextReader
                    ?? throw new System.ArgumentException("ReadAheadTextReader text reader is required");

                return new MultiCharDelimiterMatcher(delimiter, readAheadtextReader);
        }
    }

    public IEnumerable<string[]> ParseLines()
    {
        var letterCode = _textReader.Read();
        while (letterCode >= 0)
        {
            // Each iteration consumes exactly one row; a blank line yields an empty array because
            // ParseLine meets the line ending with nothing buffered.
            yield return ParseLine(letterCode);
            letterCode = _textReader.Read();
        }
    }

    private string[] ParseLine(int letter_code)
    {
        _fields.Clear();
        _fieldBuffer.Clear();

        var inQuote = false;

        while (letter_code >= 0)
        {
            // A quote toggles quote mode and is kept in the text. A doubled quote inside a quoted
            // field toggles twice: "a""b" turns on, off, on, off and ends outside quote mode.
            if (letter_code == QuoteCode)
            {
                _fieldBuffer.Append((char)letter_code);
                inQuote = !inQuote;
            }
            else if (inQuote)
            {
                // Append everything in quote mode, including delimiters and line endings.
                if (MatchesAnyLineEnding(letter_code))
                {
                    // Embedded line endings are normalised
                    _fieldBuffer.AppendLine();
                }
                else
                {
                    _fieldBuffer.Append((char)letter_code);
                }
            }
            else // not in quote mode
            {
                // check for delimiter or end of line
                if (_delimiterMatcher.IsMatch(letter_code))
                {
                    AppendField();
                }
                else if (MatchesAnyLineEnding(letter_code))
                {
                    // MatchesAnyLineEnding has already consumed a CRLF or LFCR partner, so the
                    // next Read starts the following row.
                    break;
                }
                else
                {
                    _fieldBuffer.Append((char)letter_code);
                }
            }

            letter_code = _textReader.Read();
        }

        // append the last field
        if (_fieldBuffer.Length > 0 || _fields.Any())
        {
            AppendField();
        }

        var fields = _fields.ToArray();
        return fields;
    }

    private bool MatchesAnyLineEnding(int letter_code)
    {
        if (IsLineEndingCode(letter_code))
        {
            // This test also advances the reader past the second character of a pair, so it must
            // be called only when a line ending is being taken.
            ReadOnlyLineEndingPair(letter_code);
            return true;
        }

        return false;
    }

    private void ReadOnlyLineEndingPair(int letter_code)
    {
        var nextLetterCode = _textReader.Peek();
        // Requiring different codes treats "\r\n" as one ending but "\n\n" as two, so a blank line
        // still forms its own empty row.
        if (IsLineEndingCode(nextLetterCode) && letter_code != nextLetterCode)
        {
            _textReader.Read();
        }
    }

    private bool IsLineEndingCode(int letter_code)
    {
        return letter_code == NewLineCode || letter_code == CrCode;
    }

    private void AppendField()
    {
        _fields.Add(_fieldBuffer.ToString());
        _fieldBuffer.Clear();
    }

    private readonly ILogger _logger;
    private readonly TextReader _textReader;
    private readonly IDelimiterMatcher _delimiterMatcher;
    private readonly StringBuilder _fieldBuffer;
    private readonly List<string> _fields;
    private const int QuoteCode = (int)'"';
    private const int NewLineCode = (int)'\n';
    private const int CrCode = (int)'\r';
}
