using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    // handles parsing 2-character delimiters
    internal class TwoCharDelimiterMatcher : IDelimiterMatcher
    {
        private readonly int _firstDelimiterCode;
        private readonly int _secondDelimiterCode;
        private readonly TextReader _textReader;

        public TwoCharDelimiterMatcher(
            string delimiter,
            TextReader text_reader)
        {
            _firstDelimiterCode = delimiter[0];
            _secondDelimiterCode = delimiter[1];
            _textReader = text_reader;
        }

        // if first char matches and the next char is the second char, Read the second char.
        public bool IsMatch(
            int letter_code)
        {
            // The second char is only peeked, so a lone first char stays in the field text.
            if (letter_code != _firstDelimiterCode || _textReader.Peek() != _secondDelimiterCode)
                return false;

            // Consumes the second char so the parser does not read it as data.
            _ = _textReader.Read();
            return true;

        }
    }
}
