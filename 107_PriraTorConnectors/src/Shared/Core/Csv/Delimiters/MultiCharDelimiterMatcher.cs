/*
 * Recognises a delimiter of several characters. On its first character it looks ahead through the
 * read-ahead reader for the rest and consumes them only on a full match.
 */
using System;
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
        _remainingDelimiterCodes = delimiter.Skip(1).Select(c => Convert.ToInt32(c)).ToArray();
        _textReader = text_reader;
    }

    public bool IsMatch(int letter_code)
    {
        if (letter_code == _firstDelimiterCode)
        {
            for (var index = 0; index < _remainingDelimiterCodes.Length; index++)
            {
                if (_textReader.PeekAhead() == _remainingDelimiterCodes[index])
                {
                    _textReader.ReadAhead();
                }
                else
                {
                    // On a mismatch the characters read ahead stay queued, and the next Read
                    // resets the lookahead, so they are parsed as ordinary text.
                    return false;
                }
            }

            _textReader.CommitReadAheads();
            return true;
        }

        return false;
    }
}
