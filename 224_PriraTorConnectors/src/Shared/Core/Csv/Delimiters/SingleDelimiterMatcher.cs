/*
 * Delimiter matcher that compares each character against one delimiter character.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

class SingleDelimiterMatcher(char delimiter) : IDelimiterMatcher
{
    readonly int _delimiterCode = delimiter;

    public bool IsMatch(int letter_code) => letter_code == _delimiterCode;
}
