/*
 * Matches delimiters of three or more characters by peeking past the current character. On a full
 * match, the peeked characters are committed and so skipped. On a mismatch, they stay queued in
 * ReadAheadTextReader and are returned by later Read calls. Example with '|~|' and input '|~x':
 * '~' is read ahead, 'x' fails, and the parser then reads '~' normally.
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
            _remainingDelimiterCodes = delimiter.Skip(1).Select(c => (int) c).ToArray();
            _textReader = text_reader;
        }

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
    }
}
