/*
 * Matches a two-character delimiter with a single Peek on the shared reader, with no queue needed.
 * On a match it reads the second character, so parsing resumes after the delimiter.
 */
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    /// <summary>
    ///     For cases where an edge case requiring 2-character delimiter with 1-character lookahead could happen
    /// </summary>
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
            if (letter_code == _firstDelimiterCode)
            {
                // If the second character differs, nothing is consumed and the first character is
                // treated as text. For example, with "||" and input "|x", the "|" goes into the
                // field.
                if (_textReader.Peek() == _secondDelimiterCode)
                {
                    _textReader.Read();
                    return true;
                }
            }

            return false;
        }
    }
}
