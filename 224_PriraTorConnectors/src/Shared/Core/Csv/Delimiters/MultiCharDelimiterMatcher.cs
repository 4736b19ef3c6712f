using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Matches a delimiter of three or more characters by consuming its tail from the reader only when
/// the whole delimiter is present.
/// </summary>
class MultiCharDelimiterMatcher : IDelimiterMatcher
{
    readonly int _firstDelimiterCode;
    readonly int[] _remainingDelimiterCodes;
    readonly ReadAheadTextReader _textReader;

    public MultiCharDelimiterMatcher(string delimiter, ReadAheadTextReader text_reader)
    {
        _firstDelimiterCode = delimiter[0];
        _remainingDelimiterCodes = [.. delimiter.Skip(1).Select(c => (int)c)];
        _textReader = text_reader;
    }

    public bool IsMatch(int letter_code)
    {
        if (letter_code == _firstDelimiterCode)
        {
            // ...the first delimiter character matches...
            // ...start reading "ahead"...

            for (var i = 0; i < _remainingDelimiterCodes.Length; i++)
            {
                // Peeks the underlying reader directly, so this relies on the read-ahead buffer
                // being empty when matching starts.
                if (_textReader.PeekAhead() == _remainingDelimiterCodes[i])
                {
                    // ...so far so good; keep on reading ahead...

                    _textReader.ReadAhead();
                }
                else
                {
                    // ...definitely no match; abandon ship...
                    return false;
                }
            }

            // ...ALL the delimiter characters match! We matched the whole thing, so lets commit and continue processing...

            _textReader.CommitReadAheads();
            // Committing discards the buffered characters so the delimiter tail is not re-read as
            // field text.
            return true;
        }

        return false;
    }
}
