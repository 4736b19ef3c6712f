/*
 * Matches a delimiter of several characters by reading ahead after its first character and
 * committing the read-ahead characters only when every one matches.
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
                for (var i = 0; i < _remainingDelimiterCodes.Length; i++)
                {
                    // For the delimiter "|||" and the input "||x", the second "|" is read ahead
                    // and "x" fails, so the queued "|" is returned again by the next Read as field
                    // text.
                    if (_textReader.PeekAhead() == _remainingDelimiterCodes[i])
                    {
                        _textReader.ReadAhead();
                    }
                    else
                    {
                        // readaheads are not committed if not all
                        // characters of the delimiter are matched.
                        return false;
                    }
                }

                // Dequeues the matched characters so the parser continues after the delimiter.
                _textReader.CommitReadAheads();
                return true;
            }

            return false;
        }
    }
}
