/*
 * Splits text from a TextReader into lines of string fields, one character at a time. The
 * constructor picks an IDelimiterMatcher by delimiter length. The multi-character matchers consume
 * the rest of a delimiter from the same reader the parser uses, so parser and matcher share one
 * read position. Quote characters toggle an in-quote state and stay in the field text, and
 * removing them is left to the caller. A line ending outside quotes ends the line; inside quotes
 * it is stored as Environment.NewLine.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;

namespace PriraTor.Connectors.Shared.Core.Csv;

internal class CsvParser
{
    private readonly ILogger _logger;
    private readonly TextReader _textReader;
    private readonly IDelimiterMatcher _delimiterMatcher;
    private readonly StringBuilder _fieldBuffer;
    private readonly List<string> _fields;

    private const int QuoteCode = '"';
    private const int NewLineCode = '\n';
    private const int CrCode = '\r';

    public CsvParser(ILogger logger, TextReader text_reader, char delimiter)
    {
        this._logger = logger;
        this._fieldBuffer = new StringBuilder();
        this._fields = new List<string>();

        this._textReader = text_reader;
        this._delimiterMatcher = new SingleDelimiterMatcher(delimiter);
    }

    public CsvParser(TextReader text_reader, char delimiter) : this(NullLogger.Instance, text_reader, delimiter)
    {
    }

    // Useful for when Delimiter is more than 1 char wide
    public CsvParser(ILogger logger, TextReader text_reader, string delimiter)
    {
        this._logger = logger;
        this._fieldBuffer = new StringBuilder();
        this._fields = new List<string>();

        // Delimiters longer than two characters need to look several characters ahead and give
        // them back on a miss, which only ReadAheadTextReader supports. The matcher must be built
        // on this same wrapped reader.
        this._textReader = delimiter.Length > 2
            ? new ReadAheadTextReader(text_reader)
            : text_reader;

        this._delimiterMatcher = CreateDelimiterMatcher(delimiter, this._textReader);
    }

    public CsvParser(TextReader text_reader, string delimiter) : this(NullLogger.Instance, text_reader, delimiter)
    {
    }

    private static IDelimiterMatcher CreateDelimiterMatcher(string delimiter, TextReader text_reader)
    {
        switch (delimiter.Length)
        {
            // An empty delimiter never matches, so each line comes back as a single field.
            case 0:
                return new NullDelimiterMatcher();
            case 1:
                return new SingleDelimiterMatcher(delimiter[0]);
            case 2:
                return new TwoCharDelimiterMatcher(delimiter, text_reader);
            default:
                var reader = (text_reader as ReadAheadTextReader) ?? throw new System.ArgumentException("ReadAheadTextReader text reader is required");
                return new MultiCharDelimiterMatcher(delimiter, reader);
        }
    }

    public IEnumerable<string[]> ParseLines()
    {
        // Each loop pass hands the first character of a line to ParseLine, which reads up to and
        // including that line's ending. The sequence is lazy, so the reader must stay open while
        // it is enumerated.
        var letter_code = this._textReader.Read();

        while (letter_code >= 0)
        {
            yield return this.ParseLine(letter_code);

            letter_code = this._textReader.Read();
        }
    }

    private string[] ParseLine(int letter_code)
    {
        // The field list and buffer are reused for every line, so each line starts by clearing
        // them; ToArray at the end copies the fields out.
        this._fields.Clear();
        this._fieldBuffer.Clear();

        var is_inside_quote = false;

        while (letter_code >= 0)
        {
            if (letter_code == QuoteCode)
            {
                this._fieldBuffer.Append((char)letter_code);

                // A doubled quote toggles twice, so in "a""b" the parser stays inside the quote
                // and keeps both quote characters.
                is_inside_quote = !is_inside_quote;
            }
            else if (is_inside_quote)
            {
                if (this.MatchesAnyLineEnding(letter_code))
                {
                    this._fieldBuffer.AppendLine();
                }
                else
                {
                    this._fieldBuffer.Append((char)letter_code);
                }
            }
            else
            {
                if (this._delimiterMatcher.IsMatch(letter_code))
                {
                    this.AppendField();
                }
                else
                {
                    if (this.MatchesAnyLineEnding(letter_code))
                    {
                        break;
                    }

                    this._fieldBuffer.Append((char)letter_code);
                }
            }

            letter_code = this._textReader.Read();
        }

        // A blank line returns an empty array, while a trailing delimiter still adds a final empty
        // field: a, gives ["a", ""]. Likewise a,"b,c" gives a and "b,c" with its quotes kept.
        if (this._fieldBuffer.Length > 0 || this._fields.Any())
        {
            this.AppendField();
        }

        return this._fields.ToArray();
    }

    private bool MatchesAnyLineEnding(int letter_code)
    {
        if (this.IsLineEndingCode(letter_code))
        {
            this.ReadOnlyLineEndingPair(letter_code);
            return true;
        }

        return false;
    }

    private void ReadOnlyLineEndingPair(int letter_code)
    {
        var next_code = this._textReader.Peek();

        // A different line-ending character right after this one is consumed too, so CR LF and LF
        // CR each count as one ending, while CR CR ends two lines.
        if (this.IsLineEndingCode(next_code) && letter_code != next_code)
        {
            this._textReader.Read();
        }
    }

    private bool IsLineEndingCode(int letter_code)
    {
        return letter_code == NewLineCode || letter_code == CrCode;
    }

    private void AppendField()
    {
        this._fields.Add(this._fieldBuffer.ToString());
        this._fieldBuffer.Clear();
    }
}
