/*
 * Splits text from a TextReader into rows of string fields, one array per line, using a delimiter
 * matcher chosen by the delimiter's length. ParseLines lazily reads one character and hands it to
 * ParseLine, which consumes characters until an unquoted line ending or the end of input. The
 * field buffer and field list are reused for every row. Quote characters stay in the field text
 * and only switch whether delimiters and line endings count. A CR, LF, CRLF or LFCR sequence each
 * ends one line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.Data.Parsing.Csv.Delimiters;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Data.Parsing.Csv
{
    public class CsvParser
    {
        private readonly ILogger _logger;
        private readonly TextReader _textReader;
        private readonly IDelimiterMatcher _delimiterMatcher;
        private readonly StringBuilder _fieldBuffer;
        private readonly List<string> _fields;

        /// <summary>
        /// ASCII double quote, line feed and carriage return, compared against TextReader.Read
        /// results, which are -1 at end of input.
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
            // A char delimiter always uses the single-character matcher on the reader as given.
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
            // Delimiters of three or more characters need lookahead beyond one character, so the
            // source is wrapped, and the parser and the matcher then read through the same
            // wrapper.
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

        public CsvParser(TextReader text_reader, string delimiter)
            : this(NullLogger.Instance, text_reader, delimiter)
        {
        }

        /// <summary>
        /// Length 0 gives a matcher that never matches, so each line becomes one field; lengths 1
        /// and 2 compare against the current character and Peek; longer delimiters require the
        /// wrapped reader built by the constructor.
        /// </summary>
        private static IDelimiterMatcher CreateDelimiterMatcher(string delimiter, TextReader text_reader)
        {
            switch (delimiter.Length)
            {
                case 0:
                    return (new NullDelimiterMatcher());
                case 1:
                    return (new SingleDelimiterMatcher(delimiter[0]));
                case 2:
                    return (new TwoCharDelimiterMatcher(delimiter, text_reader));
                default:                   
                    var read_ahead_text_reader = text_reader as ReadAheadTextReader ??
                        throw new ArgumentException("ReadAheadTextReader text reader is required");
                    return (new MultiCharDelimiterMatcher(delimiter, read_ahead_text_reader));
            }
        }

        /// <summary>
        /// Nothing is read until enumeration begins, so the reader must stay open while rows are
        /// consumed. The first character of each row is read here and passed in, which lets the
        /// loop stop at end of input without yielding an extra empty row.
        /// </summary>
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
            // The shared buffers are cleared for each row; the returned array is a copy, so rows
            // already yielded stay valid.
            _fields.Clear();
            _fieldBuffer.Clear();

            var in_quote = false;

            while (letter_code >= 0)
            {
                // The quote is kept in the field, and a doubled quote toggles twice, so "a""b"
                // ends out of quote mode with all four quote characters kept.
                if (letter_code == QuoteCode)
                {
                    _fieldBuffer.Append((char)letter_code);
                    in_quote = !in_quote;
                }
                else if (in_quote)
                {
                    // Inside quotes, any line ending is written as Environment.NewLine and the
                    // field continues on the same row.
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
                    // The matcher may already have consumed the rest of a multi-character
                    // delimiter from the reader.
                    AppendField();
                }
                else if (MatchesAnyLineEnding(letter_code))
                {
                    // The line ending and its paired character are already consumed, so the next
                    // Read in ParseLines starts the next row.
                    break;
                }
                else
                {
                    _fieldBuffer.Append((char)letter_code);
                }
                letter_code = _textReader.Read();
            }

            // A trailing field is added when text is pending or a delimiter was seen, so "a,"
            // yields ["a", ""], while a blank line yields an empty array.
            if (_fieldBuffer.Length > 0 || _fields.Any())
            {
                AppendField();
            }
            return _fields.ToArray();
        }

        /// <summary>
        /// Consumes the second character of a CRLF or LFCR pair so that the pair counts as one line
        /// ending; CRCR or LFLF count as two.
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

        private void ReadOnlyLineEndingPair(int letter_code)
        {
            var peek_letter_code = _textReader.Peek();
            // Peek returns -1 at end of input, which is not a line ending code, so nothing extra
            // is read.
            if (IsLineEndingCode(peek_letter_code) && letter_code != peek_letter_code)
            {
                _textReader.Read();
            }
        }

        private bool IsLineEndingCode(int letter_code)
        {
            return (letter_code == NewLineCode || letter_code == CrCode);
        }

        private void AppendField()
        {
            _fields.Add(_fieldBuffer.ToString());
            _fieldBuffer.Clear();
        }
    }
}
