/*
 * Matches a two-character delimiter using the reader's one-character Peek, so no wrapping reader
 * is needed.
 */
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal class TwoCharDelimiterMatcher : IDelimiterMatcher
{
    private readonly int _firstDelimiterCode;
    private readonly int _secondDelimiterCode;
    private readonly TextReader _textReader;

    public TwoCharDelimiterMatcher(string delimiter, TextReader text_reader)
    {
        _firstDelimiterCode = delimiter[0];
        _secondDelimiterCode = delimiter[1];
        _textReader = text_reader;
    }

    public bool IsMatch(int letter_code)
    {
        if (letter_code == _firstDelimiterCode)
        {
            // When only the first character matches, nothing is consumed and the caller treats
            // that character as ordinary text; the second character is read only on a match.
            if (_textReader.Peek() == _secondDelimiterCode)
            {
                _textReader.Read();
                return true;
            }
        }

        return false;
    }
}
