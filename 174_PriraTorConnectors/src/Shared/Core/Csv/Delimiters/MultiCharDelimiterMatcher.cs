/*
 * Matches delimiters of three or more characters. When the current character equals the first
 * delimiter character, the rest are compared through the ReadAheadTextReader's lookahead queue.
 * They are committed only if the whole delimiter matches.
 */
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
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
            if (letter_code == _firstDelimiterCode)
            {
                for (int i = 0; i < _remainingDelimiterCodes.Length; i++)
                {
                    if (_textReader.PeekAhead() == _remainingDelimiterCodes[i])
                    {
                        _textReader.ReadAhead();
                    }
                    else
                    {
                        // On a mismatch the looked-ahead characters stay queued and uncommitted,
                        // and the next Read resets the cursor and returns them as ordinary text.
                        // For example, with " | " and input " |x", the "|" is read ahead, "x"
                        // fails, and "|" is parsed next.
                        return false;
                    }
                }

                // Dropping the matched characters from the queue lets parsing resume after the
                // delimiter.
                _textReader.CommitReadAheads();
                return true;
            }

            return false;
        }
    }
}
