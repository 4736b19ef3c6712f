/*
 * Tests whether a character code, given as an int, is a delimiter.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
	internal interface IDelimiterMatcher
	{
		bool IsMatch(int letter_code);
	}
}
