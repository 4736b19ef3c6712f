using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    // handles parses delimiters with more than 2 chars, for example x~E~
    internal class MultiCharDelimiterMatcher : IDelimiterMatcher
    {
        private readonly int _firstDelimiterCode;
        private readonly int[] _remainingDelimiterCodes;
        private readonly ReadAheadTextReader _textReader;

        public MultiCharDelimiterMatcher(
            string delimiter,
            ReadAheadTextReader text_reader)
        {
            // An empty delimiter never gets here because CreateDelimiterMatcher sends length 0
            // elsewhere.
            var first = delimiter[0];
            _firstDelimiterCode = first;

            // skip first -> repeat fields will make sure this gets parsed properly
            var remaining = delimiter.Skip(1);
            _remainingDelimiterCodes = remaining.Select(c => (int)c).ToArray();

            _textReader = text_reader;
        }

        public bool IsMatch(
            int letter_code)
        {
            // The first char is already consumed by the parser. Only the later chars are peeked
            // and read ahead.
            if (letter_code != _firstDelimiterCode) return false;

            // compare the character to each part of the remaining delimiter
            for (var i = 0; i < _remainingDelimiterCodes.Length; ++i)
            {
                if (_textReader.PeekAhead() == _remainingDelimiterCodes[i])
                {
                    // Read-ahead chars stay queued. If the match fails, they are replayed by
                    // Read(), so a partial delimiter stays in the field text.
                    _ = _textReader.ReadAhead();
                }
                else
                {
                    // no match found, no commit
                    return false;
                }
            }

            // match found, commit the lookaheads who just consumed, in an effort to match the part of the delimiter
            _textReader.CommitReadAheads();
            return true;

        }
    }
}
