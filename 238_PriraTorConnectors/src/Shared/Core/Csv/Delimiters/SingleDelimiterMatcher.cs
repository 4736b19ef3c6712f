namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    // handles parsing 1 character delimiters.  Zero-character delimiters are handled by
    // NullDelimiterMatcher.
    internal class SingleDelimiterMatcher : IDelimiterMatcher
    {
        /// <summary>
        /// Stored as an int so it compares directly with Read() codes, and -1 (end of input) never
        /// matches.
        /// </summary>
        private readonly int _delimiterCode;

        public SingleDelimiterMatcher(
            char delimiter)
        {
            _delimiterCode = delimiter;
        }

        public bool IsMatch(
            int letter_code)
        {
            return letter_code == _delimiterCode;
        }
    }
}
