/*
 * Splits text from a TextReader into rows of string fields, one character at a time. A delimiter
 * matcher, chosen by delimiter length, decides where each field ends. ParseLines reads the first
 * character of each row and hands it to ParseLine, which consumes characters up to an unquoted
 * line ending. Matchers for two or more characters read from the same reader, so a match consumes
 * the whole delimiter. Quote characters toggle a quoted state and stay in the field text, and
 * inside quotes delimiters and line endings are kept as field content. Delimiters longer than two
 * characters need a ReadAheadTextReader so the matcher can back off on a partial match.
 */
using System.Linq;
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    internal class CsvParser
    {
        private readonly ILogger _logger;
        private readonly TextReader _textReader;
        private readonly IDelimiterMatcher _delimiterMatcher;
        /// <summary>
        /// Reused by every ParseLine call and cleared at its start; ToArray gives each row its own
        /// array, so reuse does not alter rows already returned.
        /// </summary>
        private readonly StringBuilder _fieldBuffer;
        private readonly List<string> _fields;

        private const int QuoteCode = '\"';
        private const int NewLineCode = '\n';
        private const int CrCode = '\r';

        public CsvParser(ILogger logger, TextReader? text_reader, char delimiter)
        {
            _logger = logger;
            _fieldBuffer = new StringBuilder();
            _fields = new List<string>();

            _textReader = text_reader;
            // A char delimiter always uses the single-character matcher, so no read-ahead wrapper
            // is needed.
            _delimiterMatcher = new SingleDelimiterMatcher(delimiter);
        }

        public CsvParser(TextReader? text_reader, char delimiter)
            : this(NullLogger.Instance, text_reader, delimiter)
        {
        }

        public CsvParser(ILogger logger, TextReader? text_reader, string delimiter)
        {
            _logger = logger;
            _fieldBuffer = new StringBuilder();
            _fields = new List<string>();

            // Only need to read-ahead if delimiter is more than 2 chars (we can peek 1 ahead
            // in this case)
            if (delimiter.Length > 2)
            {
                // Wrap TextReader in a read-ahead text reader
                _textReader = new ReadAheadTextReader(text_reader);
            }
            else
            {
                _textReader = text_reader;
            }

            // The matcher must be built from _textReader after any wrapping, so the parser and the
            // matcher consume the same stream.
            _delimiterMatcher = CreateDelimiterMatcher(delimiter, _textReader);
        }

        public CsvParser(TextReader text_reader, string delimiter)
            : this(NullLogger.Instance, text_reader, delimiter)
        {
        }

        private static IDelimiterMatcher CreateDelimiterMatcher(
            string delimiter,
            TextReader text_reader)
        {
            switch (delimiter.Length)
            {
                // An empty delimiter never matches, so each line becomes one field.
                case 0:
                {
                    return new NullDelimiterMatcher();
                }
                case 1:
                {
                    return new SingleDelimiterMatcher(delimiter[0]);
                }
                // Two characters need only the reader's own one-character Peek.
                case 2:
                {
                    return new TwoCharDelimiterMatcher(delimiter, text_reader);
                }
                default:
                {
                    // Holds for the string constructor, which wraps the reader before calling here
                    // whenever the delimiter is longer than two characters.
                    if (!(text_reader is ReadAheadTextReader readAheadTextReader))
                    {
                        throw new ArgumentException("ReadAheadTextReader text reader is required");
                    }

                    return new MultiCharDelimiterMatcher(delimiter, readAheadTextReader);
                }
            }
        }

        public IEnumerable<string[]> ParseLines()
        {
            // Lazy: nothing is read until enumeration starts, and each row begins with the
            // character read here or right after the previous row's line ending.
            var letter_code = _textReader.Read();

            while (letter_code >= 0)
            {
                yield return ParseLine(letter_code);

                letter_code = _textReader.Read();
            }
        }

        private string[] ParseLine(
            int letter_code)
        {
            _fields.Clear();
            _fieldBuffer.Clear();

            // Quoted state resets for each row; an unclosed quote keeps it on until end of input,
            // so the rest of the text joins one field.
            var in_quoted_state = false;

            while (letter_code >= 0)
            {
                if (letter_code == QuoteCode)
                {
                    // The quote is kept, and a doubled quote toggles twice: "a""b" leaves the
                    // state off at the end and keeps all four quotes for CsvReader to unescape.
                    _fieldBuffer.Append((char) letter_code);
                    in_quoted_state = !in_quoted_state;
                }
                else if (in_quoted_state)
                {
                    if (MatchesAnyLineEnding(letter_code))
                    {
                        // Any line ending inside quotes, including a CRLF or LFCR pair, is stored
                        // as Environment.NewLine, so the original ending style is lost.
                        _fieldBuffer.AppendLine();
                    }
                    else
                    {
                        _fieldBuffer.Append((char) letter_code);
                    }
                }
                else if (_delimiterMatcher.IsMatch(letter_code))
                {
                    // The matcher has already consumed any extra delimiter characters, so the next
                    // Read starts after the delimiter.
                    AppendField();
                }
                else if (MatchesAnyLineEnding(letter_code))
                {
                    // The line ending, and its paired CR or LF, is already consumed by
                    // MatchesAnyLineEnding.
                    break;
                }
                else
                {
                    _fieldBuffer.Append((char) letter_code);
                }

                letter_code = _textReader.Read();
            }

            // A trailing field is added if it has text or any field came before: "a," gives ["a",
            // ""], while an empty line gives an empty array.
            if (_fieldBuffer.Length > 0 || _fields.Any())
            {
                AppendField();
            }

            return _fields.ToArray();
        }

        private bool MatchesAnyLineEnding(
            int letter_code)
        {
            if (!IsLineEndingCode(letter_code)) return false;

            // Consuming the second of a mixed pair makes CRLF and LFCR one line ending, while CRCR
            // or LFLF stay two and yield an empty row between them.
            ReadOnlyLineEndingPair(letter_code);
            return true;
        }

        private void ReadOnlyLineEndingPair(
            int letter_code)
        {
            var nextCode = _textReader.Peek();
            if (IsLineEndingCode(nextCode) && letter_code != nextCode)
            {
                // Move past this ender
                _ = _textReader.Read();
            }
        }

        private bool IsLineEndingCode(
            int letter_code)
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
