namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// An interface to match whether or not a character is considered a delimiter
/// </summary>
internal interface IDelimiterMatcher {
    /// <summary>
    /// Compares a unicode letter code and returns true if it matches
    /// </summary>
    /// <param name="letter_code">The unicode letter code</param>
    /// <returns>True if it's considered a delimiter</returns>
    bool IsMatch(int letter_code);
}
