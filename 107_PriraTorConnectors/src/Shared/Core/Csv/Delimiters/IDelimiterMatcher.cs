/*
 * Tests whether a character code counts as a CSV delimiter.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal interface IDelimiterMatcher
{
  bool IsMatch(int letter_code);
}
