/*
 * Matches a delimiter of three or more characters. When the current character equals the first
 * one, the rest are checked through the read-ahead reader, and a full match commits them so the
 * parser skips them. On a mismatch they stay queued, and the next Read replays them. Example with
 * delimiter |~| and input |~x: ~ is read ahead, x fails, and ~ is read again.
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
