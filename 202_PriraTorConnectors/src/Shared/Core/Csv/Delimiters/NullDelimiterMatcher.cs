/*
 * Never reports a delimiter, so the parser puts each whole record into one field.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal class NullDelimiterMatcher : IDelimiterMatcher
{
    #region IDelimiterMatcher implementation...

    public bool IsMatch(int letter_code)
    {
        return false;
    }

    #endregion
}
