namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
	internal class TwoCharDelimiterMatcher : IDelimiterMatcher
	{
		public TwoCharDelimiterMatcher(string delimiter, TextReader text_reader)
		{
			_firstDelimiterCode = delimiter[0];
			_secondDelimiterCode = delimiter[1];
			_textReader = text_reader;
		}

		public bool IsMatch(int letter_code)
		{
			// The second char is only consumed on a full match; otherwise the first char is kept
			// as field text.
			if (letter_code == _firstDelimiterCode && _textReader.Peek() == _secondDelimiterCode)
			{
				// read past second delimiter character
				_textReader.Read();
				return true;
			}

			return false;
		}

		// "delimiter.Length == 2" case, required constants related to delimiter
		private readonly int _firstDelimiterCode; // compare the ints
		private readonly int _secondDelimiterCode; // compare the ints
		private readonly TextReader _textReader;
	}
}
