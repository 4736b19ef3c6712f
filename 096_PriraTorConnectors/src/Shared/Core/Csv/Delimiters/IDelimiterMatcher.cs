namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
	/// <summary>
	/// A matcher to perform checking for CSV delmiter character from a variety of sources and to any criteria set.
	/// </summary>
	internal interface IDelimiterMatcher
	{
		#region Methods

		/// <summary>
		/// Checks if the letter code is a delimiter value based on the matchers logic.
		/// </summary>
		/// <param name="letter_code">The letter code.</param>
		/// <returns>True if a match is found; otherwise false.</returns>
		bool IsMatch(int letter_code);

		#endregion
	}
}
