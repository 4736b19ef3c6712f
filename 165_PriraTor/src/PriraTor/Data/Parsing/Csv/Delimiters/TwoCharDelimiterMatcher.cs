/*
 * Matches a two-character delimiter using the reader's one-character Peek, which is why this
 * length needs no read-ahead wrapper.
 */
using System.IO;

namespace PriraTor.Data.Parsing.Csv.Delimiters
{
    public class TwoCharDelimiterMatcher : IDelimiterMatcher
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
            // On a match the second character is consumed here so the parser never sees it; if
            // only the first character matches, nothing is consumed and it stays field text, as
            // with ":x" against "::".
            if (letter_code == _firstDelimiterCode && _textReader.Peek() == _secondDelimiterCode)
            {
                _textReader.Read();
                return (true);
            }
            return (false);
        }
    }
}
