/*
 * Matches a delimiter of several characters: the current character must equal the first delimiter
 * character, and the rest are checked by reading ahead. On a full match the read-ahead characters
 * are committed, so the parser skips them; on a mismatch they stay queued and the next Read
 * returns them as ordinary text.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal class MultiCharDelimiterMatcher : IDelimiterMatcher
{
    #region Private member variabvles...

    private readonly int _firstDelimiterCode;
    private readonly int[] _remainingDelimiterCodes;
    private readonly ReadAheadTextReader _textReader;

    #endregion

    #region ctor...

    public MultiCharDelimiterMatcher(string delimiter, ReadAheadTextReader text_reader)
    {
        _firstDelimiterCode = delimiter[0];
        _remainingDelimiterCodes = delimiter.Skip(1).Select(c => ((int)c)).ToArray();
        _textReader = text_reader;
    }

    #endregion

    #region IDelimiterMatcher implementation...

    public bool IsMatch(int letter_code)
    {
        if (letter_code != _firstDelimiterCode)
        {
            return false;
        }

        // With delimiter |~| on input |~x, the ~ is read ahead, the x fails, and the ~ is read
        // again afterwards.
        for (var code_index = 0; code_index < _remainingDelimiterCodes.Length; code_index++)
        {
            if (_textReader.PeekAhead() == _remainingDelimiterCodes[code_index])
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

    #endregion
}
