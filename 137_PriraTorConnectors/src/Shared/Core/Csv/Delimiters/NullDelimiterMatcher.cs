/*
 * Never matches, so a line is never split into fields.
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
