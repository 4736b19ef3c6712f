/*
 * Matches a two-character delimiter by peeking at the next character of the shared reader and
 * consuming it on a match, so the parser never sees it. With delimiter ||, the input a|b keeps its
 * lone | as data.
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
        this._firstDelimiterCode = delimiter[0];
        this._secondDelimiterCode = delimiter[1];
        this._textReader = text_reader;
    }

    public bool IsMatch(int letter_code)
    {
        if (letter_code == this._firstDelimiterCode && this._textReader.Peek() == this._secondDelimiterCode)
        {
            this._textReader.Read();

            return true;
        }

        return false;
    }
}
