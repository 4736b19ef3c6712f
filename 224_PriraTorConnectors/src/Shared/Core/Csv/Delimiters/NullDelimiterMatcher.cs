/*
 * Delimiter matcher that never matches, leaving each line as one field.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

class NullDelimiterMatcher : IDelimiterMatcher
{
    public bool IsMatch(int letter_code) => false;
}
