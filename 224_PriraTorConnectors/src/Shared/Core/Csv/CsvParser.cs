/*
 * Splits text from a reader into rows of string fields one character at a time, treating
 * double-quoted sections as literal so they may hold delimiters and line breaks. ParseLines lazily
 * yields one array per line, while ParseLine reuses one buffer and one field list and returns a
 * copy each time. Delimiter detection goes to a matcher chosen by delimiter length, and matchers
 * for two or more characters consume characters from the same reader. Quote characters stay in the
 * field text.
 */
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Csv;

class CsvParser
{
    const int QuoteCode = 34;
    const int NewLineCode = 10;
    const int CrCode = 13;

    readonly ILogger _logger;
    readonly System.IO.TextReader _textReader;
    readonly IDelimiterMatcher _delimiterMatcher;
    readonly StringBuilder _fieldBuffer;
    readonly List<string> _fields;

    public CsvParser(ILogger logger, System.IO.TextReader text_reader, char delimiter)
    {
        _logger = logger;
        _fieldBuffer = new StringBuilder();
        _fields = [];

        _textReader = text_reader;
        _delimiterMatcher = new SingleDelimiterMatcher(delimiter);
    }

    public CsvParser(System.IO.TextReader text_reader, char delimiter) : this(NullLogger.Instance, text_reader, delimiter)
    {
    }

    public CsvParser(ILogger logger, System.IO.TextReader text_reader, string delimiter)
    {
        _logger = logger;
        _fieldBuffer = new StringBuilder();
        _fields = [];

        // Delimiters longer than two characters need lookahead beyond one Peek, so the reader is
        // wrapped; the matcher is built on this same wrapped reader, so characters it consumes are
        // not read again here.
        if (delimiter.Length > 2)
        {
            _textReader = new ReadAheadTextReader(text_reader);
        }
        else
        {
            _textReader = text_reader;
        }

        _delimiterMatcher = CreateDelimiterMatcher(delimiter, _textReader);
    }

    public CsvParser(System.IO.TextReader text_reader, string delimiter) : this(NullLogger.Instance, text_reader, delimiter)
    {
    }

    static IDelimiterMatcher CreateDelimiterMatcher(string delimiter, System.IO.TextReader text_reader)
    {
        switch (delimiter.Length)
        {
            case 0:
                // An empty delimiter never matches, so each line becomes a single field.
                return new NullDelimiterMatcher();
            case 1:
                return new SingleDelimiterMatcher(delimiter[0]);
            case 2:
                return new TwoCharDelimiterMatcher(delimiter, text_reader);
            default:
                if (text_reader is not ReadAheadTextReader read_ahead_text_reader)
                {
                    throw new ArgumentException("ReadAheadTextReader text reader is required");
                }

                return new MultiCharDelimiterMatcher(delimiter, read_ahead_text_reader);
        }
    }

    public IEnumerable<string[]> ParseLines()
    {
        // Each iteration hands the first character of the next line to ParseLine, which reads up
        // to a line ending.
        var letter_code = _textReader.Read();

        while (letter_code >= 0)
        {
            yield return ParseLine(letter_code);

            letter_code = _textReader.Read();
        }
    }

    string[] ParseLine(int letter_code)
    {
        // reset, ready for a new line of columns
        _fields.Clear();
        _fieldBuffer.Clear();

        var is_inside_quote = false;

        while (letter_code >= 0)
        {
            // Quotes are kept in the buffer and only toggle the in-quote state, so an escaped pair
            // "" toggles twice and leaves the state unchanged.
            if (letter_code == QuoteCode)
            {
                _fieldBuffer.Append((char)letter_code);

                is_inside_quote = !is_inside_quote;
            }
            else if (is_inside_quote)
            {
                // A line break inside quotes is written with AppendLine, so CRLF and lone LF both
                // become Environment.NewLine in the field.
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

        // A trailing empty field after a delimiter is still added because _fields is non-empty: a
        // line "a," gives ["a", ""], while a blank line gives an empty array.
        if (_fieldBuffer.Length > 0 || _fields.Any())
        {
            // add the last field to the line
            AppendField();
        }

        return [.. _fields];
    }

    bool MatchesAnyLineEnding(int letter_code)
    {
        if (IsLineEndingCode(letter_code))
        {
            ReadOnlyLineEndingPair((char)letter_code);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Consumes the second half of a CRLF or LFCR pair so it is not seen as another line; two equal
    /// codes such as LF LF stay separate, giving a blank line.
    /// </summary>
    void ReadOnlyLineEndingPair(int letter_code)
    {
        var next_letter_code = _textReader.Peek();

        if (IsLineEndingCode(next_letter_code) && letter_code != next_letter_code)
        {
            _textReader.Read();
        }
    }

    bool IsLineEndingCode(int letter_code)
    {
        return letter_code == NewLineCode || letter_code == CrCode;
    }

    void AppendField()
    {
        _fields.Add(_fieldBuffer.ToString());
        _fieldBuffer.Clear();
    }
}
