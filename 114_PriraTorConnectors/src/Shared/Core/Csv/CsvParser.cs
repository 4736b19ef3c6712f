using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Text;
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;

namespace PriraTor.Connectors.Shared.Core.Csv;

/// <summary>
/// Parses comma separated values into a collection of string arrays - one for each row in the data file
/// </summary>
internal class CsvParser
{
    private const int QuoteCode = '"';

    private const int NewLineCode = '\n';

    private const int CrCode = '\r';

    private readonly ILogger _logger;

    private readonly TextReader _textReader;

    private readonly IDelimiterMatcher _delimiterMatcher;

    private readonly StringBuilder _fieldBuffer;

    private readonly List<string> _fields;

    /// <summary>
    /// Initialises a new instance of the <see cref="CsvParser"/> class using a single character delimiter
    /// </summary>
    /// <param name="logger">The logging interface</param>
    /// <param name="text_reader">The text reader</param>
    /// <param name="delimiter">The single character delimiter</param>
    public CsvParser(ILogger logger, TextReader text_reader, char delimiter)
    {
        _logger = logger;
        _fieldBuffer = new StringBuilder();
        _fields = [];
        _textReader = text_reader;
        _delimiterMatcher = new SingleDelimiterMatcher(delimiter);
    }

    /// <summary>
    /// Initialises a new instance of the <see cref="CsvParser"/> class using a single character delimiter
    /// </summary>
    /// <param name="text_reader">The text reader</param>
    /// <param name="delimiter">The single character delimiter</param>
    public CsvParser(TextReader text_reader, char delimiter)
        : this(NullLogger.Instance, text_reader, delimiter)
    {
    }

    /// <summary>
    /// Initialises a new instance of the <see cref="CsvParser"/> class
    /// </summary>
    /// <param name="logger">The logging interface</param>
    /// <param name="text_reader">The text to parse</param>
    /// <param name="delimiter">The single or multiple character delimiter</param>
    public CsvParser(ILogger logger, TextReader text_reader, string delimiter)
    {
        _logger = logger;
        _fieldBuffer = new StringBuilder();
        _fields = [];

        // Only delimiters longer than two characters need the read-ahead wrapper, because the
        // multi-character matcher may have to consume and then give back several characters.
        if (delimiter.Length > 2)
        {
            _textReader = new ReadAheadTextReader(text_reader);
        }
        else
        {
            _textReader = text_reader;
        }

        // The matcher must share _textReader, the wrapped reader, so characters it consumes or
        // buffers are the ones ParseLine reads next.
        _delimiterMatcher = CreateDelimiterMatcher(delimiter, _textReader);
    }

    /// <summary>
    /// Initialises a new instance of the <see cref="CsvParser"/> class
    /// </summary>
    /// <param name="text_reader">The text to parse</param>
    /// <param name="delimiter">The single or multiple character delimiter</param>
    public CsvParser(TextReader text_reader, string delimiter)
        : this(NullLogger.Instance, text_reader, delimiter)
    {
    }

    private static IDelimiterMatcher CreateDelimiterMatcher(string delimiter, TextReader text_reader)
    {
        var length = delimiter.Length;

        switch (length)
        {
            case 0:
                // An empty delimiter never splits, so each line comes back as a single field.
                return new NullDelimiterMatcher();

            case 1:
                return new SingleDelimiterMatcher(delimiter[0]);

            case 2:
                return new TwoCharDelimiterMatcher(delimiter, text_reader);

            default:
                // Only the string constructor wraps the reader, so other callers cannot reach this
                // branch with a plain reader.
                var read_ahead_reader = text_reader as ReadAheadTextReader ?? throw new ArgumentException("ReadAheadTextReader text reader is required");
                return new MultiCharDelimiterMatcher(delimiter, read_ahead_reader);
        }
    }

    /// <summary>
    /// Parses the lines
    /// </summary>
    /// <remarks>
    /// Reads the next line from the current source text reader, and parses the content of that line as delimited values, until the end
    /// of the line.  Returns a parsed text line containing the delimted values or empty array if end of file
    /// </remarks>
    /// <returns>An enumeration of string arrays containing the delimited values for each row in the data file</returns>
    public IEnumerable<string[]> ParseLines()
    {
        // The first character is read here and passed in, so ParseLine starts with a real
        // character; at end of input no empty row is produced.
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

        var is_inside_quote = false;

        while (letter_code >= 0)
        {
            // Quotes are kept in the field text and only toggle the state; CsvReader strips them
            // afterwards. A doubled quote toggles twice, so the field stays inside quotes.
            if (letter_code == QuoteCode)
            {
                _fieldBuffer.Append((char)letter_code);
                is_inside_quote = !is_inside_quote;
            }
            else if (is_inside_quote)
            {
                // Line breaks inside quotes become Environment.NewLine, so CR, LF and CRLF all end
                // up the same in the value.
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

        // A blank line yields an empty array, while a trailing delimiter (for example "a,") still
        // adds the empty last field, giving ["a",""].
        if (_fieldBuffer.Length > 0 || _fields.Any())
        {
            AppendField();
        }

        return [.. _fields];
    }

    private bool MatchesAnyLineEnding(int letter_code)
    {
        if (IsLineEndingCode(letter_code))
        {
            // Consumes the second character of a CRLF or LFCR pair so it isn't read as a separate
            // blank line; a CR followed by another CR counts as two line endings.
            ReadOnlyLineEndingPair(letter_code);
            return true;
        }

        return false;
    }

    private void ReadOnlyLineEndingPair(int letter_code)
    {
        var next_code = _textReader.Peek();

        // If the pair of line ending characters is the same character, then don't
        // remove it from the reader
        if (IsLineEndingCode(next_code) && letter_code != next_code)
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
}
