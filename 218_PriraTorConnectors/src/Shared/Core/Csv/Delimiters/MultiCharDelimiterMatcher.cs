/*
 * Matches a delimiter of any length. It compares the current character with the first delimiter
 * character, then peeks and reads ahead through the rest. On a full match the read-ahead is
 * committed, so the parser's next Read continues after the delimiter. On a mismatch the characters
 * stay queued, and Read returns them again.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

using System.Linq;

internal class MultiCharDelimiterMatcher : IDelimiterMatcher
{
	private readonly int _firstDelimiterCode;
	private readonly int[] _remainingDelimiterCodes;
	private readonly ReadAheadTextReader _textReader;

	public MultiCharDelimiterMatcher(string delimiter, ReadAheadTextReader text_reader)
	{
		_firstDelimiterCode = delimiter[0];
		_remainingDelimiterCodes = delimiter.Skip(1).Select(c => (int)c).ToArray();
		_textReader = text_reader;
	}

	public bool IsMatch(int letter_code)
	{
		if (letter_code != _firstDelimiterCode) return false;

		for (int i = 0; i < _remainingDelimiterCodes.Length; i++)
		{
			if (_textReader.PeekAhead() != _remainingDelimiterCodes[i]) return false;

			_textReader.ReadAhead();
		}

		_textReader.CommitReadAheads();
		return true;
	}
}
