namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Interface to validate whether or not the delimiters is one of a specific character
/// </summary>
internal interface IDelimiterMatcher
{
  /// <summary>
  /// Determines whether the next column delimiter has been found
  /// </summary>
  /// <param name="letter_code">The unicode string of the next column delimiter</param>
  public bool IsMatch(int letter_code);
}
