/*
 * Reads characters one at a time from a TextReader and splits them into rows of string fields. An
 * IDelimiterMatcher chosen by delimiter length recognises field separators. The two-character and
 * longer matchers consume the rest of the delimiter from the same reader, and delimiters longer
 * than two need a ReadAheadTextReader so a partial match can be given back. ParseLines reads the
 * first character of each row and passes it to ParseLine, which keeps reading until an unquoted
 * line ending or the end of input. Quote characters stay in the field text and only switch whether
 * delimiters and line endings count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    /// <summary>
    ///     Parses a CSV file with delimiter.
    ///     Replaces a non-delimited TextFieldParser for also handling multi-character delimiters.
    /// </summary>
    internal class CsvParser
    {
        /// <summary>
        /// These are the character codes for the double quote, line feed and carriage return,
        /// compared with the int results of TextReader.Read.
        /// </summary>
        private const int QuoteCode = 34;
        private const int NewLineCode = 10;
        private const int CrCode = 13;
        private readonly ILogger _logger;
        private readonly TextReader _textReader;
        private readonly IDelimiterMatcher _delimiterMatcher;
        private readonly StringBuilder _fieldBuffer;
        private readonly List<string> _fields;

        public CsvParser(ILogger logger, TextReader text_reader, char delimiter)
        {
            _logger = logger;
            _fieldBuffer = new StringBuilder();
            _fields = new List<string>();

            _textReader = text_reader;
            // A single-character delimiter needs no lookahead, so the reader is used as given.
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

            // Delimiters longer than two characters need more than one character of lookahead,
            // which only ReadAheadTextReader provides. The matcher receives the same wrapped
            // reader, so both consume one stream.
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

        /// <exception cref="ArgumentException"></exception>
        private static IDelimiterMatcher CreateDelimiterMatcher(string delimiter, TextReader text_reader)
        {
            // For example, "|" gets a single-character matcher and "||" a matcher that peeks once.
            // " | " gets the read-ahead matcher. An empty delimiter never matches, so each row is
            // one field.
            return delimiter.Length switch
            {
                0 => new NullDelimiterMatcher(),
                1 => new SingleDelimiterMatcher(delimiter[0]),
                2 => new TwoCharDelimiterMatcher(delimiter, text_reader),
                _ => new MultiCharDelimiterMatcher(
                    delimiter,
                    text_reader as ReadAheadTextReader ??
                    throw new ArgumentException("ReadAheadTextReader text reader is required")
                )
            };
        }

        public IEnumerable<string[]> ParseLines()
        {
            // Each row starts from a character already read, and a negative code ends the loop, so
            // no extra row follows the last one. Rows are yielded lazily, so the reader must stay
            // open while they are enumerated.
            for (int letter_code = _textReader.Read(); letter_code >= 0; letter_code = _textReader.Read())
            {
                yield return ParseLine(letter_code);
            }
        }

        /// <summary>
        ///     Compared to a TextFieldParser, escaped quotation marks will remain in the resulting field value
        /// </summary>
        /// <param name="letter_code"></param>
        /// <returns></returns>
        private string[] ParseLine(int letter_code)
        {
            // The buffers are reused for every row; ToArray below copies the fields out before the
            // next row clears them.
            _fields.Clear();
            _fieldBuffer.Clear();

            bool in_quote = false;
            while (letter_code >= 0)
            {
                // The quote is kept in the field and flips quoting, so a doubled quote toggles
                // twice and leaves the state unchanged.
                if (letter_code == QuoteCode) // Quotation Mark
                {
                    _fieldBuffer.Append((char)letter_code);
                    in_quote = !in_quote;
                }
                else if (in_quote)
                {
                    // Inside quotes, CR, LF or a CRLF pair becomes Environment.NewLine in the
                    // field value.
                    if (MatchesAnyLineEnding(letter_code))
                        _fieldBuffer.AppendLine();
                    else
                        _fieldBuffer.Append((char)letter_code);
                }
                else if (_delimiterMatcher.IsMatch(letter_code))
                {
                    // A delimiter closes the current field; an empty buffer gives an empty field.
                    AppendField();
                }
                else if (MatchesAnyLineEnding(letter_code))
                {
                    // An unquoted line ending finishes the row; its CRLF partner has already been
                    // consumed.
                    break;
                }
                else
                {
                    _fieldBuffer.Append((char)letter_code);
                }

                letter_code = _textReader.Read();
            }

            // The last field is added if it has text or the row already has fields. So "a,"
            // followed by a newline gives ["a", ""], while a bare line ending gives an empty
            // array.
            if (_fieldBuffer.Length > 0 || _fields.Any())
                AppendField();

            return _fields.ToArray();
        }

        private bool MatchesAnyLineEnding(int letter_code)
        {
            if (IsLineEndingCode(letter_code))
            {
                // The paired character is consumed first, so CRLF counts as one line ending.
                ReadOnlyLineEndingPair(letter_code);
                return true;
            }

            return false;
        }

        private void ReadOnlyLineEndingPair(int letter_code)
        {
            int peek = _textReader.Peek();
            // Only a different partner is consumed, as in CRLF or LFCR. Two identical endings such
            // as LF LF are left in place, so the second one ends a row of its own.
            if (IsLineEndingCode(peek) && letter_code != peek)
                _textReader.Read();
        }

        private bool IsLineEndingCode(int letter_code)
        {
            return letter_code == NewLineCode ||
                   letter_code == CrCode;
        }

        private void AppendField()
        {
            _fields.Add(_fieldBuffer.ToString());
            _fieldBuffer.Clear();
        }
    }
}
