/*
 * Matches a two-character delimiter by comparing the current character with the first and peeking
 * at the next for the second. Only a full match reads the second character, so the parser skips
 * it; with delimiter || on a|b, both characters stay text.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal class TwoCharDelimiterMatcher : IDelimiterMatcher
{
    private readonly int _firstDelimiterCode;
    private readonly int _secondDelimiterCode;
    private readonly TextReader _textReader;

    #region Constructors

    public TwoCharDelimiterMatcher(string delimiter, TextReader text_reader)
    {
        _firstDelimiterCode = delimiter[0];
        _secondDelimiterCode = delimiter[1];
        _textReader = text_reader;
    }

    #endregion

    #region Implementation of IDelimiterMatcher

    public bool IsMatch(int letter_code)
    {
        var matches_first_delimiter_code = letter_code == _firstDelimiterCode;
        var matches_second_delimiter_code = _textReader.Peek() == _secondDelimiterCode;

        if (!matches_first_delimiter_code || !matches_second_delimiter_code)
        {
            return false;
        }

        _textReader.Read();

        return true;
    }

    #endregion
}
