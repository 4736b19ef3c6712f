/*
 * Splits text, read one character at a time, into lines of string fields; a delimiter matcher
 * chosen by delimiter length decides where each field ends. ParseLines lazily yields one array per
 * line, and ParseLine refills the shared field list and buffer for each line. Quote characters
 * only toggle a quoted state and stay in the field text; inside quotes, delimiters are ignored and
 * line breaks become part of the field.
 */
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    /// <summary>
    /// A barebones CSV parser.
    /// 
    /// Only supports reading from .csv files.
    /// </summary>
    internal class CsvParser
    {
        private readonly ILogger _logger;
        private readonly TextReader _textReader;
        private readonly IDelimiterMatcher _delimiterMatcher;
        private readonly StringBuilder _fieldBuffer;
        private readonly List<string> _fields;

        /// <summary>
        /// Character codes of the double quote, line feed and carriage return, compared with the
        /// int values TextReader.Read returns.
        /// </summary>
        private const int QuoteCode = 34;
        private const int NewLineCode = 10;
        private const int CrCode = 13;

        public CsvParser(ILogger logger, TextReader text_reader, char delimiter)
        {
            _logger = logger;
            _fieldBuffer = new StringBuilder();
            _fields = new List<string>();

            _textReader = text_reader;
            _delimiterMatcher = new SingleDelimiterMatcher(delimiter);
        }

        public CsvParser(TextReader text_reader, char delimiter) : this(NullLogger.Instance, text_reader, delimiter) { }

        public CsvParser(ILogger logger, TextReader text_reader, string delimiter)
        {
            _logger = logger;
            _fieldBuffer = new StringBuilder();
            _fields = new List<string>();

            // Delimiters of three or more characters need the wrapping reader so that a partial
            // match can be rolled back; one or two characters need at most a Peek.
            _textReader = delimiter.Length <= 2
                ? text_reader
                : new ReadAheadTextReader(text_reader);
            _delimiterMatcher = CreateDelimiterMatcher(delimiter, _textReader);
        }

        public CsvParser(TextReader text_reader, string delimiter) : this(NullLogger.Instance, text_reader, delimiter) { }

        private static IDelimiterMatcher CreateDelimiterMatcher(string delimiter, TextReader text_reader)
        {
            switch (delimiter.Length)
            {
                // With no delimiter nothing ever splits, so each line becomes a single field.
                case 0:
                    return new NullDelimiterMatcher();
                case 1:
                    return new SingleDelimiterMatcher(delimiter[0]);
                case 2:
                    return new TwoCharDelimiterMatcher(delimiter, text_reader);
                default:
                    var readAheadTextReader = text_reader as ReadAheadTextReader ??
                        throw new ArgumentException("ReadAheadTextReader text reader is required");
                    return new MultiCharDelimiterMatcher(delimiter, readAheadTextReader);
            }
        }

        public IEnumerable<string[]> ParseLines()
        {
            // Read returns -1 at end of input, which ends the loop; the first character of each
            // line is read here and handed to ParseLine, which consumes through the line ending.
            int letter_code = _textReader.Read();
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

            var inDoubleQuote = false;

            while (letter_code >= 0)
            {
                if (letter_code == QuoteCode)
                {
                    _fieldBuffer.Append((char)letter_code);
                    // A doubled quote, as in "a""b", toggles twice and leaves the state unchanged,
                    // and both quotes are kept in the text.
                    inDoubleQuote = !inDoubleQuote;
                }
                else
                {
                    if (inDoubleQuote)
                    {
                        if (MatchesAnyLineEnding(letter_code))
                        {
                            // Any CR, LF or CR LF pair inside quotes is written as
                            // Environment.NewLine.
                            _fieldBuffer.AppendLine();
                        }
                        else
                        {
                            _fieldBuffer.Append((char)letter_code);
                        }

                        letter_code = _textReader.Read();
                        continue;
                    }

                    if (_delimiterMatcher.IsMatch(letter_code))
                    {
                        AppendField();
                    }
                    else
                    {
                        // An unquoted line ending ends the line; its paired second character has
                        // already been consumed.
                        if (MatchesAnyLineEnding(letter_code))
                        {
                            break;
                        }
                        else
                        {
                            _fieldBuffer.Append((char)letter_code);
                        }
                    }
                }

                letter_code = _textReader.Read();
            }

            // A trailing field is added if it has text or the line had a delimiter, so "a," gives
            // ["a", ""] while an empty line gives an empty array.
            if (_fieldBuffer.Length > 0 || _fields.Any())
            {
                AppendField();
            }

            // Copies the reused list so that lines already yielded are not changed by later ones.
            return _fields.ToArray();
        }

        private bool MatchesAnyLineEnding(int letter_code)
        {
            if (IsLineEndingCode(letter_code))
            {
                // advance past the second char if it's a line ending pair
                ReadOnlyLineEndingPair(letter_code);
                return true;
            }

            return false;
        }

        private void ReadOnlyLineEndingPair(int letter_code)
        {
            var next_in_line = _textReader.Peek();
            // Only a mixed pair, CR LF or LF CR, counts as one ending; two equal codes such as LF
            // LF are two endings, and the second produces an empty line.
            if (IsLineEndingCode(next_in_line) && letter_code != next_in_line)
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
}
