/*
 * Matches a two-character delimiter using one character of Peek look-ahead on the parser's own
 * reader. On a match it reads the second character, so the parser resumes after the delimiter;
 * otherwise nothing is consumed.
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
        if ((letter_code == _firstDelimiterCode) && (_textReader.Peek() == _secondDelimiterCode))
        {
            _textReader.Read();
            return true;
        }

        return false;
    }
}
