/*
 * Reports a delimiter when the current character code equals the configured one, reading nothing
 * further from the input.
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

        public bool IsMatch(int letter_code) => letter_code == _delimiterCode;
    }
}
