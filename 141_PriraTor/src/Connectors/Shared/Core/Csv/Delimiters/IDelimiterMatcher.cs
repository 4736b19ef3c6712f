namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

///<summary>
///     Describes a mechanism to match different delimiters
///</summary>
internal interface IDelimiterMatcher
{
    /// <summary>
    ///     Determines whether the specified <paramref name="letter_code" /> is a delimiter
    /// </summary>
    /// <param name="letter_code">The letter code.</param>
    /// <returns>
    ///     <c>true</c> if the specified <paramref name="letter_code" /> is delimiter; otherwise, <c>false</c>.
    /// </returns>
    bool IsMatch(int letter_code);
}
