/*
 * Matches one delimiter character by code; -1 at end of input never equals a char code.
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
