namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    /// <summary>
    /// Defines the behaviour of a CSV delimiter matcher.
    /// </summary>
    internal interface IDelimiterMatcher
    {
        /// <summary>
        /// Determines whether the specified integer code is a match. The integer
        /// is used to prevent marshalling of the character between unmanaged and managed 
        /// assemblies.
        /// </summary>
        /// <param name="letter_code">The letter code.</param>
        /// <returns>
        /// <c>true</c> if the match is found; otherwise, <c>false</c>.
        /// </returns>
        bool IsMatch(int letter_code);
    }
}
