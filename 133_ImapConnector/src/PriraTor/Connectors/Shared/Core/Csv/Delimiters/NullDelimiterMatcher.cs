/*
 * Matcher for an empty delimiter: it never matches, so each row is one field.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal class NullDelimiterMatcher : IDelimiterMatcher
{
    public bool IsMatch(int letter_code) => false;
}
