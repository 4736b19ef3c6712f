/*
 * Matches a multi-character delimiter by reading ahead after its first character. On a full match
 * the read-ahead characters are committed and consumed. On a mismatch they stay queued for the
 * parser to read again as text: with "|#|", the input "|#x" leaves "#" to be read next.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
	internal class MultiCharDelimiterMatcher(string delimiter, ReadAheadTextReader text_reader) : IDelimiterMatcher
	{
		public bool IsMatch(int letter_code)
		{
			if (letter_code == _firstDelimiterCode)
			{
				for (var i = 0; i < _remainingDelimiterCodes.Length; i++)
				{
					if (_textReader.PeekAhead() == _remainingDelimiterCodes[i])
					{
						_textReader.ReadAhead();
					}
					else
					{
						return false;
					}
				}

				_textReader.CommitReadAheads();
				return true;
			}

			return false;
		}

		private readonly int _firstDelimiterCode = delimiter[0];
		private readonly int[] _remainingDelimiterCodes = [.. delimiter.Skip(1).Select(c => (int)c)];
		private readonly ReadAheadTextReader _textReader = text_reader;
	}
}
