/*
 * A matcher that never finds a delimiter, so each line parses as a single field.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal class NullDelimiterMatcher : IDelimiterMatcher
{
    public bool IsMatch(int letter_code)
    {
        return false;
    }
}
