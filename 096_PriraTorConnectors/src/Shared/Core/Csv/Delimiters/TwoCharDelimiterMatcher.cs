/*
 * Matches a two-character delimiter by checking the current character and peeking at the next. One
 * character of lookahead is enough, so a plain TextReader works.
 */
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal class TwoCharDelimiterMatcher : IDelimiterMatcher
{
    public TwoCharDelimiterMatcher(string delimiter, TextReader text_reader)
    {
        _firstDelimiterCode = delimiter[0];
        _secondDelimiterCode = delimiter[1];
        _textReader = text_reader;
    }

    public bool IsMatch(int letter_code)
    {
        if (letter_code != _firstDelimiterCode || _textReader.Peek() != _secondDelimiterCode)
        {
            return false;
        }

        // On a match the second character is consumed here so the parser does not read it as field
        // text; on a mismatch nothing is consumed.
        _textReader.Read();
        return true;
    }

    private readonly int _firstDelimiterCode;
    private readonly int _secondDelimiterCode;
    private readonly TextReader _textReader;
}
