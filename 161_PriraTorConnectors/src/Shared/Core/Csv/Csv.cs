/*
 * Splits delimited text into rows of string fields and wraps each row with its column names so
 * values can be looked up by name. CsvParser reads one character at a time and asks an
 * IDelimiterMatcher whether that character starts a delimiter. Matchers for longer delimiters read
 * on from the same reader, so a match moves the parser past the whole delimiter. A quote toggles a
 * quoted state in which delimiters are ignored and line endings stay in the field, and quotes are
 * kept in the field text.
 */
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Csv;

internal class CsvLineData : ICsvLineData
{
    public CsvLineData(string[] columns, string[] values)
    {
        _columnNames = columns;
        _columnValues = values;
    }

    private readonly string[] _columnNames;
    private readonly string[] _columnValues;

    private int ColumnIndex(string column_name)
    {
        if (_columnNames == null)
        {
            return -1;
        }

        return Array.IndexOf(_columnNames, column_name);
    }

    /// <summary>
    /// An unknown name, or a row built without column names, gives index -1 and so null, because
    /// ElementAtOrDefault returns null for any index outside the values array, including a row
    /// shorter than the header.
    /// </summary>
    public string ColumnValue(string column_name)
    {
        return ColumnValue(ColumnIndex(column_name));
    }

    public string ColumnValue(int column_index)
    {
        return _columnValues?.ElementAtOrDefault(column_index);
    }
}

internal class CsvParser
{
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
        // Delimiters longer than two characters need more look-ahead than one Peek gives, so the
        // reader is wrapped; CreateDelimiterMatcher throws ArgumentException if this wrapping and
        // its length switch disagree.
        _textReader = delimiter.Length > 2
            ? new ReadAheadTextReader(text_reader)
            : text_reader;
        _delimiterMatcher = CreateDelimiterMatcher(delimiter, _textReader);
    }

    public CsvParser(TextReader text_reader, string delimiter)
        : this(NullLogger.Instance, text_reader, delimiter)
    {
    }

    private readonly ILogger _logger;
    private readonly TextReader _textReader;
    private readonly IDelimiterMatcher _delimiterMatcher;
    private readonly StringBuilder _fieldBuffer;
    private readonly List<string> _fields;

    private const int QuoteCode = 34;
    private const int NewLineCode = 10;
    private const int CrCode = 13;

    private static IDelimiterMatcher CreateDelimiterMatcher(string delimiter, TextReader text_reader)
    {
        switch (delimiter.Length)
        {
            case 0:
                return new NullDelimiterMatcher();
            case 1:
                return new SingleDelimiterMatcher(delimiter[0]);
            case 2:
                return new TwoCharDelimiterMatcher(delimiter, text_reader);
            default:
                var readAheadTextReader = text_reader as ReadAheadTextReader;
                if (readAheadTextReader == null)
                {
                    throw new ArgumentException("ReadAheadTextReader text reader is required");
                }

                return new MultiCharDelimiterMatcher(delimiter, readAheadTextReader);
        }
    }

    /// <summary>
    /// Lazily yields one field array per line. The character read here is the first character of
    /// the next line, and ParseLine continues from it; a negative code means the end of the input.
    /// </summary>
    public IEnumerable<string[]> ParseLines()
    {
        int letter_code = _textReader.Read();
        while (letter_code >= 0)
        {
            string[] fields = ParseLine(letter_code);
            yield return fields;
            letter_code = _textReader.Read();
        }
    }

    private string[] ParseLine(int letter_code)
    {
        _fields.Clear();
        _fieldBuffer.Clear();
        // Flips on every quote, so a doubled quote inside a quoted field such as "a""b" leaves the
        // state quoted and keeps both quote characters.
        bool isEscapedQuote = false;
        while (letter_code >= 0)
        {
            if (letter_code == QuoteCode)
            {
                _fieldBuffer.Append((Char)letter_code);
                isEscapedQuote = !isEscapedQuote;
            }
            else
            {
                if (isEscapedQuote)
                {
                    if (MatchesAnyLineEnding(letter_code))
                    {
                        // Inside quotes, a CR, an LF or a CR LF pair is stored as
                        // Environment.NewLine, so embedded line breaks are normalised.
                        _fieldBuffer.AppendLine();
                    }
                    else
                    {
                        _fieldBuffer.Append((Char)letter_code);
                    }
                }
                else
                {
                    if (_delimiterMatcher.IsMatch(letter_code))
                    {
                        AppendField();
                    }
                    else
                    {
                        if (MatchesAnyLineEnding(letter_code))
                        {
                            // MatchesAnyLineEnding has already consumed the line ending, so the
                            // next Read starts the following line.
                            break;
                        }
                        _fieldBuffer.Append((Char)letter_code);
                    }
                }
            }
            
            letter_code = _textReader.Read();
        }
        // An empty line returns an empty array, while a trailing delimiter adds a final empty
        // field: "a," gives ["a", ""].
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

    /// <summary>
    /// Consumes the second character of a CR LF or LF CR pair so it is not read as a blank line;
    /// two identical codes, as in LF LF, are left as separate line endings.
    /// </summary>
    private void ReadOnlyLineEndingPair(int letter_code)
    {
        int second_code = _textReader.Peek();
        if (IsLineEndingCode(second_code) && letter_code != second_code)
        {
            // Only use if it's a 2-character line ending, not if it's a duplicate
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
}
