/*
 * Matches a one-character delimiter by comparing character codes and never reads from the input.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal class SingleDelimiterMatcher : IDelimiterMatcher
{
	private readonly int _delimiterCode;

	public SingleDelimiterMatcher(char delimiter)
	{
		_delimiterCode = delimiter;
	}

	public bool IsMatch(int letter_code)
	{
		return letter_code == _delimiterCode;
	}
}
