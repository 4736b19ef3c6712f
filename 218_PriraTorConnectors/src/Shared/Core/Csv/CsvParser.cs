/*
 * Splits text from a TextReader into lines of string fields, reading one character at a time. The
 * delimiter is matched by an IDelimiterMatcher chosen by its length; some matchers read further
 * characters from the same reader, so the parser and the matcher share one read position. A double
 * quote toggles a quoted state in which delimiters and line endings are kept as field text, and
 * the quote characters stay in the field for the caller to strip. CR, LF, CRLF and LFCR each end
 * one line.
 */
namespace PriraTor.Connectors.Shared.Core.Csv;

using Microsoft.Extensions.Logging.Abstractions;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;

using Delimiters;

internal class CsvParser
{
	private readonly Microsoft.Extensions.Logging.ILogger _logger;
	private readonly TextReader _textReader;
	private readonly IDelimiterMatcher _delimiterMatcher;
	private readonly StringBuilder _fieldBuffer;
	private readonly List<string> _fields;
	private const int QuoteCode = 34;      // '\"';
	private const int NewLineCode = 10;    // '\n';
	private const int CrCode = 13;         // '\r';

	/// <param name="text_reader">Read CSV text from the Text Reader</param>
	/// <param name="delimiter">0 or 1 character length delimiter,
	/// character literal only (no need to escape): ';'</param>
	public CsvParser(Microsoft.Extensions.Logging.ILogger logger,
		TextReader text_reader, char delimiter)
	{
		_logger = logger;
		_fieldBuffer = new StringBuilder();
		_fields = [];
		_textReader = text_reader;
		_delimiterMatcher = new SingleDelimiterMatcher(delimiter);
	}

	public CsvParser(TextReader text_reader, char delimiter)
		: this(NullLogger.Instance, text_reader, delimiter)
	{
	}
	/// <summary>
	///     Parse CSV
	/// </summary>
	/// <param name="text_reader">Read CSV text from the Text Reader</param>
	/// <param name="delimiter">Delimiter of any length; an empty delimiter does not split fields</param>
	public CsvParser(Microsoft.Extensions.Logging.ILogger logger, TextReader text_reader, string delimiter)
	{
		_logger = logger;
		_fieldBuffer = new StringBuilder();
		_fields = [];

		// Delimiters longer than two characters need the read-ahead wrapper, because the
		// multi-character matcher looks several characters past the current one and Peek sees only
		// one. The matcher is built on this same wrapped reader, which is also the one ParseLines
		// reads from.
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
		var length = delimiter.Length;
		switch (length)
		{
			case 0:
				return new NullDelimiterMatcher();
			case 1:
				return new SingleDelimiterMatcher(delimiter[0]);
			case 2:
				return new TwoCharDelimiterMatcher(delimiter, text_reader);
		}
		// Only reachable when the reader passed in is not already wrapped; the string constructor
		// always wraps for lengths above two.
		if (text_reader is not ReadAheadTextReader readAheadTextReader)
			throw new System.ArgumentException($@"{nameof(ReadAheadTextReader)} text reader is required");
		return new MultiCharDelimiterMatcher(delimiter, readAheadTextReader);
	}

	/// <summary>
	/// Lazy: each line is parsed only when the caller enumerates it. Each array is a copy of the
	/// reused field list, so earlier arrays stay valid. The first character read is handed to
	/// ParseLine, which reads the rest of the line itself.
	/// </summary>
	public IEnumerable<string[]> ParseLines()
	{
		var lineCode = _textReader.Read();
		while (lineCode >= 0)
		{
			yield return ParseLine(lineCode);
			lineCode = _textReader.Read();
		}
	}

	/// <summary>
	/// Example with ',': the input a,"b,c" followed by CRLF and then d gives ["a", "\"b,c\""]. The
	/// comma inside the quotes stays as text, and CR consumes the LF after it and ends the line.
	/// The next call then gives ["d"] when the input ends.
	/// </summary>
	private string[] ParseLine(int letter_code)
	{
		_fields.Clear();
		_fieldBuffer.Clear();

		var isInQuote = false;
		while (letter_code >= 0)
		{
			if (letter_code == QuoteCode)
			{
				_fieldBuffer.Append((char)letter_code);
				isInQuote = !isInQuote;
			}
			else if (isInQuote)
			{
				// A line ending inside quotes, single or paired, is stored as one
				// Environment.NewLine.
				if (MatchesAnyLineEnding(letter_code))
					_fieldBuffer.AppendLine();
				else
					_fieldBuffer.Append((char)letter_code);
			}
			else if (_delimiterMatcher.IsMatch(letter_code))
			{
				AppendField();
			}
			else if (MatchesAnyLineEnding(letter_code)) break;
			else
				_fieldBuffer.Append((char)letter_code);

			letter_code = _textReader.Read();
		}

		// An empty line returns an empty array. A trailing delimiter adds a final empty field,
		// because _fields is no longer empty: "a," gives ["a", ""].
		if (_fieldBuffer.Length > 0 || _fields.Any())
			AppendField();

		return _fields.ToArray();
	}

	private bool MatchesAnyLineEnding(int letter_code)
	{
		if (!IsLineEndingCode(letter_code))
			return false;

		ReadOnlyLineEndingPair(letter_code);
		return true;
	}

	/// <summary>
	/// The second code is consumed only if it differs from the first, so CRLF is one line ending
	/// while LF LF is two, the second giving an empty line.
	/// </summary>
	private void ReadOnlyLineEndingPair(int letter_code)
	{
		var peek_code = _textReader.Peek();
		if (IsLineEndingCode(peek_code) && letter_code != peek_code)
			//Read pair and then break
			_textReader.Read();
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
