/*
 * Splits delimited text, read one character at a time, into rows of string fields. A delimiter
 * matcher chosen by delimiter length decides where a field ends and may consume the further
 * characters of a longer delimiter. Quote characters toggle a quoted state in which delimiters and
 * line breaks are kept as text, and the quotes stay in the field. ParseLines yields rows lazily
 * while reusing one buffer and one field list.
 */
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Connectors.Shared.Core.Csv;

/// <summary>
/// This class is generic and will parse any text delimited separated by the delimiter
/// </summary>
internal class CsvParser
{
    private const int QuoteCode = '\"';
    private const int NewLineCode = '\n';
    private const int CrCode = '\r';

    private readonly ILogger _logger;
    private readonly TextReader _textReader;
    private readonly IDelimiterMatcher _delimiterMatcher;
    private readonly StringBuilder _fieldBuffer;
    /// <summary>
    /// Each row is copied out with ToArray, so a yielded array is not changed by the next
    /// ParseLine.
    /// </summary>
    private readonly List<string> _fields;

    public CsvParser(ILogger logger, TextReader text_reader, char delimiter)
    {
        _logger = logger;
        _fieldBuffer = new StringBuilder();
        _fields = new List<string>();

        _textReader = text_reader;
        _delimiterMatcher = new SingleDelimiterMatcher(delimiter);
    }

    public CsvParser(TextReader text_reader, char delimiter) : this(NullLogger.Instance, text_reader, delimiter)
    {
    }

    public CsvParser(ILogger logger, TextReader text_reader, string delimiter)
    {
        _logger = logger;
        _fieldBuffer = new StringBuilder();
        _fields = new List<string>();

        // Delimiters of three or more characters need lookahead beyond one Peek, so the reader is
        // wrapped.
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

    public CsvParser(TextReader text_reader, string delimiter) : this(NullLogger.Instance, text_reader, delimiter)
    {
    }

    /// <summary>
    /// Length 0 never splits, so each line becomes one field; length 2 peeks one character ahead;
    /// longer delimiters require the wrapped reader.
    /// </summary>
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
            {
                var readAheadTextReader = text_reader as ReadAheadTextReader ??
                                          throw new ArgumentException(
                                              "ReadAheadTextReader text reader is required");
                return new MultiCharDelimiterMatcher(delimiter, readAheadTextReader);
            }
        }
    }

    /// <summary>
    /// Iterate through each line parsing.
    /// It will yield the parsed colums per line, then continue to parse in th next line
    /// </summary>
    /// <returns></returns>
    public IEnumerable<string[]> ParseLines()
    {
        // The first character of each line is read here and passed to ParseLine, which consumes
        // everything up to and including the line break; -1 ends the sequence.
        var letter_code = _textReader.Read();
        while (letter_code >= 0)
        {
            yield return ParseLine(letter_code);

            letter_code = _textReader.Read();
        }
    }

    private string[] ParseLine(int letter_code)
    {
        _fields.Clear();
        _fieldBuffer.Clear();

        var isInQuotedField = false;

        while (letter_code >= 0)
        {
            if (letter_code == QuoteCode)
            {
                _fieldBuffer.Append((char)letter_code);
                // A doubled quote inside quotes toggles twice, which leaves the state quoted and
                // keeps both quotes.
                isInQuotedField = !isInQuotedField;
            }
            else if (isInQuotedField)
            {
                if (MatchesAnyLineEnding(letter_code))
                {
                    // A line break inside quotes is stored as Environment.NewLine.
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
            else
            {
                if (MatchesAnyLineEnding(letter_code))
                {
                    // An unquoted break ends the row; MatchesAnyLineEnding has already consumed
                    // its paired character.
                    break;
                }

                _fieldBuffer.Append((char)letter_code);
            }

            letter_code = _textReader.Read();
        }

        // Example: a,b gives [a, b]; a, gives [a, empty] because a field already exists; an empty
        // line gives an empty array.
        if (_fieldBuffer.Length > 0 || _fields.Any())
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

    private void ReadOnlyLineEndingPair(int letter_code)
    {
        var peeked_code = _textReader.Peek();
        // The second code is consumed only when it differs from the first, so CR LF and LF CR
        // count as one break while LF LF counts as two.
        if (IsLineEndingCode(peeked_code) && letter_code != peeked_code)
        {
            _textReader.Read();
        }
    }

    private bool IsLineEndingCode(int letter_code) => letter_code == NewLineCode || letter_code == CrCode;

    private void AppendField()
    {
        _fields.Add(_fieldBuffer.ToString());
        _fieldBuffer.Clear();
    }
}
