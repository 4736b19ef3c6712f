/*
 * Declares one check that reports whether an integer character code matches.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters {
	internal interface IDelimiterMatcher {
		bool IsMatch(int letter_code);
	}
}
