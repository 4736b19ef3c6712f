namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    /// <summary>
    /// methods to support text parsing, parsing, checking for escaped characters
    /// </summary>
    internal interface IDelimiterMatcher
    {
        /// <summary>
        /// compare if provided letter is a part of the delimiter
        /// </summary>
        /// <param name="letter_code">A single character unicode encoded value</param>
        /// <returns>True if the character is part of the delimiter</returns>
        bool IsMatch(int letter_code);
    }
}
