namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Manages the matching of strings with delimiters
/// </summary>
internal interface IDelimiterMatcher
{
    /// <summary>
    /// Reports whether the character code counts as a delimiter.
    /// </summary>
    bool IsMatch (int letter_code);
}
