using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    /// <summary>
    /// Character-by-character parser. Quotes toggle a quoted state and are kept in the field text,
    /// so stripping them is left to the caller.
    /// </summary>
    internal class CsvParser
    {
        private readonly ILogger _logger;
        private readonly TextReader _textReader;
        private readonly IDelimiterMatcher _delimiterMatcher;
        private readonly StringBuilder _fieldBuffer;
        private readonly List<String> _fields;

        private const Int32 QuoteCode = 34;
        private const Int32 NewLineCode = 10;
        private const Int32 CrCode = 13;

        /// <summary>
        /// Create a new CVS parser using a single character delimiter.
        /// </summary>
        /// <param name="text_reader">Reader containing CSV text.</param>
        /// <param name="delimiter">Field delimiter on read lines.</param>
        public CsvParser(ILogger logger, TextReader text_reader, Char delimiter)
        {
            _logger = logger;
            _fieldBuffer = new StringBuilder();
            _fields = new List<String>();
            _textReader = text_reader;
            _delimiterMatcher = new SingleDelimiterMatcher(delimiter);
        }
        /// <summary>
        /// Create a new CVS parser using a single character delimiter with a NullLogger.
        /// Calls the ILogger constructor.
        /// </summary>
        /// <param name="text_reader">Reader containing CSV text.</param>
        /// <param name="delimiter">Field delimiter on read lines.</param>
        public CsvParser(TextReader text_reader, Char delimiter)
        : this(NullLogger.Instance, text_reader, delimiter) { }

        /// <summary>
        /// Create a new CVS parser using a one or more character delimiter.
        /// </summary>
        /// <param name="text_reader">Reader containing CSV text.</param>
        /// <param name="delimiter">Field delimiter on read lines.</param>
        public CsvParser(ILogger logger, TextReader text_reader, String delimiter)
        {
            _logger = logger;
            _fieldBuffer = new StringBuilder();
            _fields = new List<String>();
            // Delimiters longer than two characters need to read past the next character, which a
            // plain TextReader cannot do, so the reader is wrapped.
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

        /// <summary>
        /// Create a new CVS parser using a one or more character delimiter with a NullLogger.
        /// Calls the ILogger constructor.
        /// </summary>
        /// <param name="text_reader">Reader containing CSV text.</param>
        /// <param name="delimiter">Field delimiter on read lines.</param>
        public CsvParser(TextReader text_reader, String delimiter)
            : this(NullLogger.Instance, text_reader, delimiter) { }


        /// <summary>
        /// An empty delimiter never splits, so each line becomes a single field. The default branch
        /// throws unless the reader was wrapped first, so the constructor order matters.
        /// </summary>
        private static IDelimiterMatcher CreateDelimiterMatcher(String delimiter, TextReader text_reader)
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
                    var ra_text_reader = text_reader as ReadAheadTextReader ??
                        throw new ArgumentException($"{nameof(ReadAheadTextReader)} text reader is required");

                    return new MultiCharDelimiterMatcher(delimiter, ra_text_reader);
            }
        }

        /// <summary>
        /// Lazy: each line is parsed only as the sequence is enumerated, and the reader must stay
        /// open until enumeration ends.
        /// </summary>
        public IEnumerable<String[]> ParseLines()
        {
            Int32 letter_code = _textReader.Read();
            while (letter_code >= 0)
            {
                // The first character was already consumed to detect end of input, so it is handed
                // to ParseLine instead of being read again.
                yield return ParseLine(letter_code);
                letter_code = _textReader.Read();
            }
        }

        /// <summary>
        /// The buffers are reused across lines, so the returned array is copied out with ToArray
        /// before the next call clears them.
        /// </summary>
        private String[] ParseLine(Int32 letter_code)
        {
            _fields.Clear();
            _fieldBuffer.Clear();
            Boolean quoted = false;
            while (letter_code >= 0)
            {
                if (letter_code == QuoteCode) // take care of quoted values
                {
                    _fieldBuffer.Append((Char)letter_code);
                    // A doubled quote toggles twice, so "" inside a quoted value leaves the state
                    // unchanged and keeps both characters.
                    quoted = !quoted;
                }
                else if (quoted) // inside of quoted we don't need to take care of the rest
                {
                    if (MatchesAnyLineEnding(letter_code))
                    {
                        // Line breaks inside quotes are normalised to Environment.NewLine; for
                        // example, a CR LF pair becomes one appended line break.
                        _fieldBuffer.AppendLine();
                    }
                    else
                    {
                        _fieldBuffer.Append((Char)letter_code);
                    }
                }
                else if (_delimiterMatcher.IsMatch(letter_code))
                {
                    AppendField();
                }
                else
                {
                    if (MatchesAnyLineEnding(letter_code))
                    {
                        break;
                    }
                    _fieldBuffer.Append((Char)letter_code);
                }

                letter_code = _textReader.Read();
            }

            // A blank line yields an empty array, while "a," yields two fields with the last one
            // empty.
            if (_fieldBuffer.Length > 0 || _fields.Any())
            {
                AppendField();
            }

            return _fields.ToArray();
        }

        private Boolean MatchesAnyLineEnding(Int32 letter_code)
        {
            if (IsLineEndingCode(letter_code))
            {
                ReadOnlyLineEndingPair(letter_code);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A CR LF or LF CR pair is consumed as one line ending, while CR CR or LF LF counts as
        /// two, so the second one produces a blank line.
        /// </summary>
        private void ReadOnlyLineEndingPair(Int32 letter_code)
        {
            Int32 next_letter_code = _textReader.Peek();
            if (IsLineEndingCode(next_letter_code))
            {
                if (letter_code != next_letter_code)
                {
                    _textReader.Read();
                }
            }
        }

        private Boolean IsLineEndingCode(Int32 letter_code)
        {
            return letter_code == NewLineCode || letter_code == CrCode;
        }

        private void AppendField()
        {
            _fields.Add((_fieldBuffer.ToString()));
            _fieldBuffer.Clear();
        }
    }
}
