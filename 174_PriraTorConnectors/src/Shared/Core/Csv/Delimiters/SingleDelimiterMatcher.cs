/*
 * Matcher for a one-character delimiter. A code matches only when it equals that character, and no
 * input is consumed.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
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
}
