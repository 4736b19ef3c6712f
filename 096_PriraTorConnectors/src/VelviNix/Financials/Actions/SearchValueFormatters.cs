using System.Globalization;

namespace PriraTor.Connectors.VelviNix.Financials.Actions
{
	internal static class SearchValueFormatters
	{
		/// <summary>
		/// Normalises a currency search value into an invariant-culture decimal string, for example
		/// "1234.50" stays "1234.50", so the query does not depend on the server culture.
		/// </summary>
		public static string? Currency(string name, string? value)
		{
			// Null and empty values are passed through unchanged, meaning no filter.
			if (string.IsNullOrEmpty(value))
				return value;

			// Parsing uses the invariant culture, so the accepted input separators do not depend
			// on the host locale.
			if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var v))
				return v.ToString(CultureInfo.InvariantCulture);
			
			throw new FormatException(
				$"The value, '{value}', for the {name} search field is not a valid decimal format");
		}
	}
}
