/*
 * Splits text from a reader into rows of string fields, one character at a time. ParseLines lazily
 * passes each row's first character to ParseLine, which collects fields until an unquoted line
 * break or end of input. The delimiter matcher, chosen by delimiter length, may consume further
 * characters from the same reader. Quotes toggle a quoted state and stay in the field text, so
 * unquoting is left to the caller.
 */
using System.Text;
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Connectors.Shared.Core.Csv
{
	internal class CsvParser
	{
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
		{ }

		public CsvParser(ILogger logger, TextReader text_reader, string delimiter)
		{
			_logger = logger;
			_fieldBuffer = new StringBuilder();
			_fields = new List<string>();

			// will need to peek ahead when delimter is more than 1 character
			// was using a more generic read ahead, but performace is much much better when done on a dedicated 2 char delimter class
			if (delimiter.Length > 2)
			{
				_textReader = new ReadAheadTextReader(text_reader);
			}
			else
			{
				_textReader = text_reader;
			}

			// The matcher must read from the same reader as the parser, so characters it reads
			// ahead and gives back reach the parser's next Read.
			_delimiterMatcher = CreateDelimiterMatcher(delimiter, _textReader);
		}

		public CsvParser(TextReader text_reader, string delimiter)
			: this(NullLogger.Instance, text_reader, delimiter)
		{ }

		private static IDelimiterMatcher CreateDelimiterMatcher(string delimiter, TextReader text_reader)
		{
			var delimiter_length = delimiter.Length;
			switch (delimiter_length)
			{
				// An empty delimiter never splits, so each row comes back as one field.
				case 0: return new NullDelimiterMatcher();
				case 1: return new SingleDelimiterMatcher(delimiter[0]);
				case 2: return new TwoCharDelimiterMatcher(delimiter, text_reader);
				default:
					var read_ahead_text_reader = text_reader as ReadAheadTextReader
						?? throw new ArgumentException("ReadAheadTextReader text reader is required");

					return new MultiCharDelimiterMatcher(delimiter, read_ahead_text_reader);
			}
		}

		/// <summary>
		/// Lazy: the reader must stay open until enumeration ends, and the reused buffers mean one
		/// parser serves one reader.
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
			_fields.Clear();
			_fieldBuffer.Clear();

			var in_quote = false;

			while (letter_code >= 0)
			{
				// A doubled quote toggles twice and keeps both characters, so "x""y" stays as
				// typed.
				if (letter_code == QuoteCode)
				{
					_fieldBuffer.Append((char)letter_code);
					in_quote = !in_quote;
				}
				else if (in_quote)
				{
					// Inside quotes a line break of any form becomes Environment.NewLine and the
					// row goes on.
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
					// The break, including a two-character pair, is already consumed, so the next
					// row starts cleanly.
					break;
				}
				else
				{
					_fieldBuffer.Append((char)letter_code);
				}

				letter_code = _textReader.Read();
			}

			// We need to read one extra character in some cases (where _delimiterMatcher.IsMatch returns true)
			// so just save everything that has been read.
			if ((_fieldBuffer.Length > 0) || _fields.Any())
			{
				// Example: "a," gives ["a", ""] because the field list is not empty, while an
				// empty line gives an empty array.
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
		/// Two different line-ending characters in a row, \r\n or \n\r, count as one break; \r\r or
		/// \n\n are two, the second giving an empty row.
		/// </summary>
		private void ReadOnlyLineEndingPair(int letter_code)
		{
			var next_letter_code = _textReader.Peek();
			if (IsLineEndingCode(next_letter_code) && (letter_code != next_letter_code))
			{
				_textReader.Read(); // read \r\n. ignore \n\r
			}
		}

		private bool IsLineEndingCode(int letter_code)
			=> (letter_code == NewLineCode) || (letter_code == CrCode);

		private void AppendField()
		{
			_fields.Add(_fieldBuffer.ToString());
			_fieldBuffer.Clear();
		}

		private const int QuoteCode = (int)'"';
		private const int NewLineCode = (int)'\n';
		private const int CrCode = (int)'\r';

		private readonly ILogger _logger;
		private readonly TextReader _textReader;
		private readonly IDelimiterMatcher _delimiterMatcher;
		private readonly StringBuilder _fieldBuffer;
		private readonly List<string> _fields;
	}
}
