/*
 * Matcher used for an empty delimiter. It never matches, so each row becomes a single field.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    internal class NullDelimiterMatcher : IDelimiterMatcher
    {
        public bool IsMatch(int letter_code)
        {
            return false;
        }
    }
}
