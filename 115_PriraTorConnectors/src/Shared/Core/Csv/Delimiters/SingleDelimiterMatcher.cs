/*
 * Matches a one-character field delimiter by comparing character codes directly, with no
 * look-ahead on the reader.
 */
using System;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    internal class SingleDelimiterMatcher : IDelimiterMatcher
    {
        private readonly Int32 _delimiterCode;

        public SingleDelimiterMatcher(Char delimiter)
        {
            _delimiterCode = delimiter;
        }

        public Boolean IsMatch(Int32 letter_code)
        {
            return letter_code == _delimiterCode;
        }
    }
}
