/*
 * Never reports a delimiter, so each line parses as one field.
 */
using System;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    internal class NullDelimiterMatcher : IDelimiterMatcher
    {
        public Boolean IsMatch(Int32 letter_code)
        {
            return false;
        }
    }
}
