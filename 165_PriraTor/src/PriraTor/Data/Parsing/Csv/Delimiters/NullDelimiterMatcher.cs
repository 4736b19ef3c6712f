/*
 * Never reports a delimiter, so each CSV line parses as a single field.
 */
namespace PriraTor.Data.Parsing.Csv.Delimiters
{
    public class NullDelimiterMatcher : IDelimiterMatcher
    {
        public bool IsMatch(int letter_code)
        {
            return (false);
        }
    }
}
