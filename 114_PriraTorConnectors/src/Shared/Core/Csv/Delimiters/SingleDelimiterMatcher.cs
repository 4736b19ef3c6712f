namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Tests for a matching single-character delimiter
/// </summary>
internal class SingleDelimiterMatcher : IDelimiterMatcher
{
    private readonly int _delimiterCode;

    public SingleDelimiterMatcher(char delimiter)
    {
        _delimiterCode = delimiter;
    }

    public bool IsMatch(int letter_code)
    {
        // The int argument can be -1 at end of input, and that never equals a char code.
        return letter_code == _delimiterCode;
    }
}
