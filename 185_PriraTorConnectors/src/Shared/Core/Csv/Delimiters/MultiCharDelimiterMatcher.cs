/*
 * Matches a delimiter of three or more characters. On the delimiter's first character it reads
 * ahead through the rest, and on a full match it commits the read-aheads so they count as
 * consumed.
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
        this._firstDelimiterCode = delimiter[0];
        this._remainingDelimiterCodes = delimiter.Skip(1).Select(c => (int)c).ToArray();
        this._textReader = text_reader;
    }

    public bool IsMatch(int letter_code)
    {
        if (letter_code == this._firstDelimiterCode)
        {
            for (var i = 0; i < this._remainingDelimiterCodes.Length; i++)
            {
                if (this._textReader.PeekAhead() == this._remainingDelimiterCodes[i])
                {
                    this._textReader.ReadAhead();
                }
                else
                {
                    // On a miss the peeked characters stay queued, and the parser's next Read
                    // returns them, so no input is lost. For delimiter |~| and input |~x, the ~ is
                    // read ahead, x fails, and ~ is then read again as data.
                    return false;
                }
            }

            this._textReader.CommitReadAheads();

            return true;
        }

        return false;
    }
}
