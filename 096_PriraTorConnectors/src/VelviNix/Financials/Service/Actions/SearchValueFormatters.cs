/*
 * Normalises a currency search value into invariant-culture decimal text, rejecting anything that
 * does not parse.
 */
using System;
using System.Globalization;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions
{
    internal static class SearchValueFormatters
    {
        public static string Currency(string name, string value)
        {
            if (string.IsNullOrEmpty(value)) return value;

            // Parsing uses the current culture, output is invariant: under a comma-decimal culture
            // "1234,50" becomes "1234.50".
            if (decimal.TryParse(value, out decimal result) == true)
            {
                return result.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                throw new FormatException($"The value, '{value}', for the {name} search field is not a valid decimal format");
            }
        }
    }
}
