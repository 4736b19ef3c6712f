namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Never matches a delimiter, used when no delimiter is specified
/// </summary>
internal class NullDelimiterMatcher : IDelimiterMatcher
{
    /// <summary>
    /// Returning false means the whole line becomes one field.
    /// </summary>
    public bool IsMatch(int letter_code)
    {
        return false;
    }
}
