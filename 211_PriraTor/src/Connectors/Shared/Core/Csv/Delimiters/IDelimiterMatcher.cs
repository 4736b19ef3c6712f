/*
 * Tests a character code, given as an int, against a delimiter rule.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters {
	interface IDelimiterMatcher {
		// Methods
		bool IsMatch (int letter_code);
	}
}
