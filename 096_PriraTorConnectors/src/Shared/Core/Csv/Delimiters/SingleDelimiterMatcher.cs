/*
 * Matches a one-character delimiter by comparing codes. It reads nothing from the input, so
 * testing has no side effects.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal class SingleDelimiterMatcher : IDelimiterMatcher
{
    public SingleDelimiterMatcher(char delimiter)
    {
        _delimiterCode = delimiter;
    }

    public bool IsMatch(int letter_code)
    {
        return letter_code == _delimiterCode;
    }

    private readonly int _delimiterCode;
}
