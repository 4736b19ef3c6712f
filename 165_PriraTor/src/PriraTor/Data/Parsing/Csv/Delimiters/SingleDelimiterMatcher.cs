/*
 * Matches a one-character delimiter by plain code comparison and consumes nothing extra from the
 * reader.
 */
namespace PriraTor.Data.Parsing.Csv.Delimiters
{
    public class SingleDelimiterMatcher : IDelimiterMatcher
    {
        private readonly int _delimiterCode;

        public SingleDelimiterMatcher(char delimiter)
        {
            // The char widens to its UTF-16 code so it compares directly with Read results.
            _delimiterCode = delimiter;
        }

        public bool IsMatch(int letter_code)
        {
            return (letter_code == _delimiterCode);
        }
    }
}
