/*
 * Tests one character code at a time against a CSV delimiter rule.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

interface IDelimiterMatcher
{
    bool IsMatch(int letter_code);
}
