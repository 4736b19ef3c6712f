/*
 * Recognises delimiters longer than two characters. Once the first character matches, each
 * remaining one is checked with PeekAhead and taken with ReadAhead. A full match commits them, so
 * the parser resumes past the delimiter. A mismatch leaves them queued for Read to return as data:
 * |~| against |~x gives back ~.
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

        foreach (var delimiter_code in _remainingDelimiterCodes)
        {
            if (_textReader.PeekAhead() != delimiter_code)
            {
                return false;
            }

            _textReader.ReadAhead();
        }

        _textReader.CommitReadAheads();
        return true;
    }
}
