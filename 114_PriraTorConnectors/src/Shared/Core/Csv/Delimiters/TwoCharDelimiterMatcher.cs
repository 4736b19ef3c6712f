/*
 * Recognises a two-character delimiter by checking the current character against the first one and
 * peeking the reader for the second.
 */
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Tests for a matching two-character delimiter
/// </summary>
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
        if (letter_code == _firstDelimiterCode && _textReader.Peek() == _secondDelimiterCode)
        {
            // On a match the second character is consumed, so "a||b" with "||" yields the fields
            // "a" and "b"; on a mismatch, Peek leaves the reader untouched.
            _textReader.Read();
            return true;
        }

        return false;
    }
}
