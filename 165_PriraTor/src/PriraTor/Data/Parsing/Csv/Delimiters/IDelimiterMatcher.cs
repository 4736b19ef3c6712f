/*
 * Decides whether a character code starts a field delimiter, and may consume the delimiter's
 * remaining characters.
 */
namespace PriraTor.Data.Parsing.Csv.Delimiters
{
    public interface IDelimiterMatcher
    {
        bool IsMatch(int letter_code);
    }
}
