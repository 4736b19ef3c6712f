namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Determines when a letter starts a new column in the CSV line
/// </summary>
internal interface IDelimiterMatcher
{
    /// <summary>
    /// Checks if a letter ends a column
    /// </summary>
    /// <param name="letter_code"></param>
    /// <returns></returns>
    bool IsMatch(int letter_code);
}
