/*
 * Matches one delimiter character by code; the parser asks it only about characters outside
 * quotes.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal class SingleDelimiterMatcher : IDelimiterMatcher
{
    private readonly int _delimiterCode;

    public SingleDelimiterMatcher(char delimiter)
    {
        this._delimiterCode = delimiter;
    }

    public bool IsMatch(int letter_code)
    {
        return letter_code == this._delimiterCode;
    }
}
