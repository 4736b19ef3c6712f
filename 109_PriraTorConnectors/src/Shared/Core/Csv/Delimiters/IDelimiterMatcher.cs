namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
///     Specifies the implementing type will match a delimiter.
/// </summary>
internal interface IDelimiterMatcher
{
    /// <summary>
    ///     Returns true if the matcher has a match for the specified unicode character
    /// </summary>
    bool IsMatch(int letter_code);
}
