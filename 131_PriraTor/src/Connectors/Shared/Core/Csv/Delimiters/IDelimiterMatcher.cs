/*
 * Decides whether a single integer letter code is a match.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    internal interface IDelimiterMatcher
    {
        bool IsMatch(int letter_code);
    }
}
