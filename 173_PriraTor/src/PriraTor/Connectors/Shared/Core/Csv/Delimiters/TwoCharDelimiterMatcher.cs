/*
 * Matches a two-character delimiter with one character of lookahead. When the current code is the
 * first character and Peek shows the second, the second is read, so parsing resumes after the
 * whole delimiter.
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
            // A first character not followed by the second stays ordinary field text, since Peek
            // consumes nothing.
            if (letter_code == _firstDelimiterCode && _textReader.Peek() == _secondDelimiterCode)
            {
                _textReader.Read();
                return true;
            }

            return false;
        }
    }
}
