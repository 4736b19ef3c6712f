/*
 * Matcher that never matches, so each line yields at most one field.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal class NullDelimiterMatcher : IDelimiterMatcher
{
	public bool IsMatch(int letter_code)
	{
		return false;
	}
}
