/*
 * Compares the current character with the first delimiter character and peeks for the second,
 * reading past the second on a match so parsing resumes after the whole delimiter. A single Peek
 * suffices, so no read-ahead buffer is needed.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

using System.IO;

internal class TwoCharDelimiterMatcher : IDelimiterMatcher
{
	private readonly int _firstDelimiterCode;
	private readonly int _secondDelimiterCode;
	private readonly TextReader _textReader;

	public TwoCharDelimiterMatcher(string delimiter, TextReader text_reader)
	{
		_firstDelimiterCode = delimiter[0];
		_secondDelimiterCode = delimiter[1];
		_textReader = text_reader;
	}

	public bool IsMatch(int letter_code)
	{
		if (letter_code != _firstDelimiterCode || _textReader.Peek() != _secondDelimiterCode)
			return false;

		_textReader.Read();
		return true;
	}
}
