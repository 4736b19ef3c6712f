/*
 * Detects a delimiter of three or more characters. The first character arrives from the parser,
 * and the rest are checked by peeking and reading ahead on a ReadAheadTextReader. The read-ahead
 * is committed only when every remaining character matches.
 */
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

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
        if (letter_code != _firstDelimiterCode)
        {
            return false;
        }

        for (var i = 0; i < _remainingDelimiterCodes.Length; i++)
        {
            var readAheadCode = _textReader.PeekAhead();
            // On a mismatch the characters already read ahead stay queued, and the next Read
            // resets the count and returns them. With delimiter "|~|" and input "|~x", the parser
            // next reads '~' then 'x' as text.
            if (readAheadCode != _remainingDelimiterCodes[i])
            {
                // abort
                return false;
            }

            // found a match: read ahead
            _textReader.ReadAhead();
        }

        // Committing drops the matched characters from the queue, so the next Read starts just
        // after the delimiter.
        _textReader.CommitReadAheads();
        return true;
    }
}
