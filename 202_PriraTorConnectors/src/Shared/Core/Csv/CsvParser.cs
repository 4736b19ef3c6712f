/*
 * Splits text from a TextReader into records of string fields, one character at a time. ParseLines
 * reads the first character of each record and hands it to ParseLine, which reads on until an
 * unquoted line ending or the end of input. Double quotes toggle a quoted state and stay in the
 * field text; inside quotes, delimiters count as text and line endings are kept. The delimiter
 * matcher picks out field breaks and may consume extra characters from the same reader.
 */
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Csv;

internal class CsvParser
{
    #region Private member variables...

    private readonly ILogger _logger;
    private readonly TextReader _textReader;
    private readonly IDelimiterMatcher? _delimiterMatcher;
    private readonly StringBuilder _fieldBuffer;
    private readonly List<string> _fields;

    private const int QuoteCode = 0x22;
    private const int NewLineCode = 0xA;
    private const int CrCode = 0xD;

    #endregion

    #region Constructors...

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

        // A delimiter longer than two characters needs a reader that can look several characters
        // ahead and replay them when the match fails; shorter ones need at most Peek.
        _textReader = delimiter.Length <= 2 ? text_reader : new ReadAheadTextReader(text_reader);

        _delimiterMatcher = CreateDelimiterMatcher(delimiter, _textReader);
    }

    public CsvParser(TextReader text_reader, string delimiter) : this(NullLogger.Instance, text_reader, delimiter)
    {
    }

    /// <summary>
    /// An empty delimiter never matches, so each record becomes a single field.
    /// </summary>
    private static IDelimiterMatcher? CreateDelimiterMatcher(string delimiter, TextReader text_reader)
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
                var reader = text_reader as ReadAheadTextReader
                             ?? throw new ArgumentException("ReadAheadTextReader text reader is required");
                return new MultiCharDelimiterMatcher(delimiter, reader);
        }
    }

    #endregion

    #region Public functions...

    /// <summary>
    /// Lazy, so the reader must stay open until enumeration ends; a final line ending adds no empty
    /// record, because the next Read returns -1.
    /// </summary>
    public IEnumerable<string[]> ParseLines()
    {
        var character_code = _textReader.Read();

        while (character_code >= 0)
        {
            yield return ParseLine(character_code);
            character_code = _textReader.Read();
        }
    }

    #endregion

    #region Private functions...

    /// <summary>
    /// Returns a new array each time, because _fields and _fieldBuffer are reused from record to
    /// record.
    /// </summary>
    private string[] ParseLine(int letter_code)
    {
        _fields.Clear();
        _fieldBuffer.Clear();
        var quote_open = false;

        while (letter_code >= 0)
        {
            // If quote Code 
            if (letter_code == QuoteCode)
            {
                _fieldBuffer.Append((char) letter_code);
                quote_open = !quote_open;
            }
            else if (quote_open) // if inside quotes
            {
                if (MatchesAnyLineEnding(letter_code))
                {
                    // A CR, an LF or a CRLF pair inside quotes is stored as Environment.NewLine.
                    _fieldBuffer.AppendLine();
                }
                else
                {
                    _fieldBuffer.Append((char) letter_code);
                }
            }
            else if (_delimiterMatcher!.IsMatch(letter_code))
            {
                AppendField();
            }
            else if (MatchesAnyLineEnding(letter_code))
            {
                break;
            }
            else
            {
                _fieldBuffer.Append((char) letter_code);
            }

            letter_code = _textReader.Read();
        }

        // A trailing delimiter still adds an empty last field, so a,b, gives three fields; an
        // empty line gives an empty array.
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
    /// Consumes the second half of a CRLF or LFCR pair so the pair counts as one ending; two equal
    /// codes, such as LF LF, are two endings, and the second gives an empty record.
    /// </summary>
    private void ReadOnlyLineEndingPair(int letter_code)
    {
        var next_character = _textReader.Peek();

        if (IsLineEndingCode(next_character) && letter_code != next_character)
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

    #endregion
}
