/*
 * Splits text from a TextReader into lines of string fields, reading one character at a time, and
 * picks the delimiter matcher by the delimiter's length. ParseLines is lazy: it reads the first
 * character of each line and hands it to ParseLine, which consumes the rest of that line including
 * its ending. The reader must therefore stay open while the result is enumerated. Quote characters
 * stay in the field text and only switch whether delimiters and line endings are taken literally;
 * removing them is left to the caller.
 */
using System.Collections.Generic;
using System.IO;
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    internal class CsvParser
    {
        private readonly ILogger _logger;
        private readonly TextReader _textReader;
        private readonly IDelimiterMatcher _delimiterMatcher;
        private readonly StringBuilder _fieldBuffer;
        private readonly List<string> _fields;

        private const int QuoteCode = 0x22;
        private const int NewLineCode = 0xA;
        private const int CrCode = 0xD;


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

            // Delimiters longer than two characters need to look further ahead than Peek allows,
            // so the reader is wrapped. CreateDelimiterMatcher rejects any other reader in that
            // case.
            if (delimiter.Length > 2)
                _textReader = new ReadAheadTextReader(text_reader);
            else
                _textReader = text_reader;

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
                    // With an empty delimiter no character splits fields, so each line comes back
                    // as a single field.
                    return new NullDelimiterMatcher();
                case 1:
                    return new SingleDelimiterMatcher(delimiter[0]);
                case 2:
                    // Two characters need only one Peek, so the plain reader is enough.
                    return new TwoCharDelimiterMatcher(delimiter, text_reader);
                default:
                    var read_ahead_reader = text_reader as ReadAheadTextReader;
                    if (read_ahead_reader == null)
                        throw new System.ArgumentException("ReadAheadTextReader text reader is required");
                    return new MultiCharDelimiterMatcher(delimiter, read_ahead_reader);
            }
        }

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
            // Both buffers are reused for every line. The returned array is a copy, so earlier
            // results are not changed by the next line.
            _fields.Clear();
            _fieldBuffer.Clear();

            var in_quotes = false;
            while (letter_code >= 0)
            {
                if (letter_code == QuoteCode)
                {
                    _fieldBuffer.Append((char)letter_code);
                    // A doubled quote inside a quoted field toggles twice and so leaves the state
                    // unchanged.
                    in_quotes = ! in_quotes;
                }
                else
                if (in_quotes)
                {
                    if (MatchesAnyLineEnding(letter_code))
                    {
                        // A quoted CR, LF or CR LF pair is stored as Environment.NewLine, not as
                        // the file's own ending.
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
                    // Example: for a,"b,c" then CR LF, the comma after a closes field a and the
                    // quoted comma is kept. CR ends the line after its LF is consumed, giving a
                    // and "b,c" with its quotes.
                    if (MatchesAnyLineEnding(letter_code))
                        break;
                    _fieldBuffer.Append((char)letter_code);
                }

                letter_code = _textReader.Read();
            }

            // A line ending right after a delimiter still adds a final empty field, so a, gives
            // two fields. A line with nothing before its ending gives an empty array.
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
                // Reading the partner here has a side effect, so this is reached only after the
                // quote and delimiter checks.
                ReadOnlyLineEndingPair(letter_code);
                return true;
            }
            return false;
        }

        private void ReadOnlyLineEndingPair(int letter_code)
        {
            var peeked_code = _textReader.Peek();
            if (IsLineEndingCode(peeked_code))
            {
                // Only a different code is consumed, so CR LF and LF CR count as one ending. LF LF
                // is two endings, and the second yields an empty line.
                if (letter_code != peeked_code)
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
}
