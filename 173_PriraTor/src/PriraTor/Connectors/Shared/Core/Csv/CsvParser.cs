/*
 * Splits text, read one character at a time, into rows of field strings. Delimiter detection is
 * handed to an IDelimiterMatcher chosen by delimiter length. The two-character and multi-character
 * matchers read from the same reader as the parser, so a match consumes the rest of the delimiter
 * and parsing resumes after it. Quotes are kept in field text, and line breaks inside quotes are
 * stored as Environment.NewLine. ParseLines is lazy, so the reader must stay open while its
 * results are enumerated.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Connectors.Shared.Core.Csv
{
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

            // Delimiters longer than two characters need lookahead of more than one character, so
            // the reader is wrapped. The parser and the matcher both read from this wrapped
            // reader.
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
            }

            // Reached only for three or more characters. The string constructor always supplies a
            // ReadAheadTextReader in that case.
            var read_ahead_reader = text_reader as ReadAheadTextReader ?? throw new System.ArgumentException("ReadAheadTextReader text reader is required");
            return new MultiCharDelimiterMatcher(delimiter, read_ahead_reader);
        }

        public IEnumerable<string[]> ParseLines()
        {
            // Each row starts with the character already read here. ParseLine takes that character
            // and reads until a line ending or the end of input.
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

            var in_quotes = false;
            while (letter_code >= 0)
            {
                // A quote toggles quoted mode and is kept in the text, so an escaped pair ""
                // toggles twice and leaves the mode unchanged.
                if (letter_code == QuoteCode)
                {
                    _fieldBuffer.Append((char) letter_code);
                    in_quotes = !in_quotes;
                }
                else if (in_quotes)
                {
                    if (MatchesAnyLineEnding(letter_code))
                    {
                        _fieldBuffer.AppendLine();
                    }
                    else
                    {
                        _fieldBuffer.Append((char) letter_code);
                    }
                }
                else if (_delimiterMatcher.IsMatch(letter_code))
                {
                    AppendField();
                }
                else
                {
                    // The line ending, including the second half of a pair, is consumed and not
                    // stored.
                    if (MatchesAnyLineEnding(letter_code))
                    {
                        break;
                    }

                    _fieldBuffer.Append((char) letter_code);
                }

                letter_code = _textReader.Read();
            }

            // Example: 'a,b,' ends with an empty buffer but two fields, so a trailing empty field
            // is added, giving [a, b, '']. A blank line leaves both empty and gives an empty
            // array.
            if (_fieldBuffer.Length > 0 || _fields.Any())
            {
                AppendField();
            }

            return _fields.ToArray();
        }

        /// <summary>
        /// Reads any 2 character line ending codes, since they should be treated as a single
        /// character. Files can contain line endings as either \n or \r or a pair of \r\n.
        /// </summary>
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
        /// Peeks at the next code in the text reader and reads another character if the next code is also
        /// a line ending code and is different from the current code.
        /// </summary>
        private void ReadOnlyLineEndingPair(int letter_code)
        {
            // '\r\n' and '\n\r' are each consumed as one ending, while '\r\r' and '\n\n' are two
            // endings and so produce a blank row. Peek returns -1 at the end of input, which is
            // not a line ending.
            var next_code = _textReader.Peek();
            if (IsLineEndingCode(next_code) && letter_code != next_code)
            {
                _textReader.Read();
            }
        }

        private bool IsLineEndingCode(int letter_code) => letter_code == NewLineCode || letter_code == CrCode;

        /// <summary>
        /// Moves the buffered text into the row and clears the buffer for the next field.
        /// </summary>
        private void AppendField()
        {
            _fields.Add(_fieldBuffer.ToString());
            _fieldBuffer.Clear();
        }
    }
}
