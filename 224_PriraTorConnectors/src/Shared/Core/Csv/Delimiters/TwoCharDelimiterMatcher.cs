/*
 * Matches a two-character delimiter with a single Peek on the reader the parser also reads from.
 */
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

class TwoCharDelimiterMatcher : IDelimiterMatcher
{
    readonly int _firstDelimiterCode;
    readonly int _secondDelimiterCode;
    readonly TextReader _textReader;

    public TwoCharDelimiterMatcher(string delimiter, TextReader text_reader)
    {
        _firstDelimiterCode = delimiter[0];
        _secondDelimiterCode = delimiter[1];
        _textReader = text_reader;
    }

    public bool IsMatch(int letter_code)
    {
        // On a match the second character is consumed, so the parser continues after the
        // delimiter; otherwise nothing is read.
        if (letter_code == _firstDelimiterCode && _textReader.Peek() == _secondDelimiterCode)
        {
            _textReader.Read();
            return true;
        }

        return false;
    }
}
