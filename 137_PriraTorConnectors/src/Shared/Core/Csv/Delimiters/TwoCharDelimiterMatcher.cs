/*
 * Matches a two-character delimiter using one Peek and consumes the second character only when
 * both match, so a lone first character stays field text; with ";;" the input "a;b" is not split.
 */
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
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
            if (letter_code == _firstDelimiterCode && _textReader.Peek() == _secondDelimiterCode)
            {
                _textReader.Read();  // move forward past the second char
                return true;
            }

            return false;
        }
    }
}
