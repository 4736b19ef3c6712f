/*
 * Delimiter matcher for one character, compared by code without reading further.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
	internal class SingleDelimiterMatcher(char delimiter) : IDelimiterMatcher
	{
		public bool IsMatch(int letter_code)
			=> letter_code == _delimiterCode;

		private readonly int _delimiterCode = delimiter;
	}
}
