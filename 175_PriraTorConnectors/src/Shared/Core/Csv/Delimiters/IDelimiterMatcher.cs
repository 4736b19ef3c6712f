/*
 * Tests whether a single character code, passed as an int, matches.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal interface IDelimiterMatcher
{
    bool IsMatch(int letter_code);
}
