/*
 * Decides whether a character code counts as a delimiter.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

interface IDelimiterMatcher
{
    bool IsMatch(int letter_code);
}
