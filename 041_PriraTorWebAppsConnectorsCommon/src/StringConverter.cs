/*
 * Parses text into currency, integer, decimal, Guid, date, time and boolean values. Numeric, date
 * and time parsing follow the current culture, so the same text can parse differently under
 * different regional settings. When parsing fails, each converter but two throws a plain Exception
 * that includes the input text. ForceConvertToInteger returns the caller's fallback instead, and
 * ConvertToBoolean never fails.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PriraTor.WebApps.Connectors.Common
{
    public class StringConverter
    {
        /// <summary>
        /// "hh" is the 12-hour field, so "hh:mm:ss" accepts only hours 01 to 12, while "HH:mm:ss"
        /// covers 00 to 23. The input succeeds if it matches any one of the three formats.
        /// </summary>
        private static readonly string[] _timeFormats = { "hh:mm:ss", "hh:mm:ss tt", "HH:mm:ss" };

        public static decimal ConvertToCurrency(string inputString)
        {
            // Currency style allows the culture's symbol, group separators and parentheses for
            // negatives. Under en-US, "$1,234.50" gives 1234.50 and "($5.00)" gives -5.
            if (!decimal.TryParse(inputString, NumberStyles.Currency, CultureInfo.CurrentCulture.NumberFormat, out decimal result))
            {
                throw new Exception("Unable to convert string to currency: " + inputString);
            }

            return result;
        }

        public static int ConvertToInteger(string inputString)
        {
            // Number style allows group separators and a decimal point, but the value must still
            // be whole: "1,234" parses, while "12.5" fails.
            if (!int.TryParse(inputString, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out int result))
            {
                throw new Exception("Unable to convert string to integer: " + inputString);
            }

            return result;
        }

        public static int ForceConvertToInteger(string inputString, int forceInvalidValuesTo)
        {
            if (!int.TryParse(inputString, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out int result))
            {
                // Null, empty, malformed and out-of-range text all return the fallback.
                return forceInvalidValuesTo;
            }

            return result;
        }

        public static decimal ConvertToDecimal(string inputString)
        {
            if (!decimal.TryParse(inputString, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out decimal result))
            {
                throw new Exception("Unable to convert string to decimal: " + inputString);
            }

            return result;
        }

        public static Guid ConvertToGuid(string inputString)
        {
            if (!Guid.TryParse(inputString, out Guid result))
            {
                throw new Exception("Unable to convert string to guid: " + inputString);
            }

            return result;
        }

        public static DateTime ConvertToDate(string inputString)
        {
            if (!DateTime.TryParse(inputString, out DateTime result))
            {
                throw new Exception("Unable to convert string to date: " + inputString);
            }

            return result;
        }

        public static DateTime ConvertToTime(string inputString)
        {
            // None of the formats has a date part, so the result carries the current date with the
            // parsed time.
            if (!DateTime.TryParseExact(inputString, _timeFormats, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out DateTime result))
            {
                throw new Exception("Unable to convert string to time: " + inputString);
            }

            return result;
        }

        /// <summary>
        /// The pattern is unanchored, so any text containing y, t or 1 anywhere counts as true:
        /// "yes", "True" and "10" all do. Text such as "No" or "0", and null or empty input, give
        /// false.
        /// </summary>
        public static bool ConvertToBoolean(string inputString)
        {
            // convert to boolean from Y,y,T,t or 1
            return !string.IsNullOrEmpty(inputString) && Regex.IsMatch(inputString, "[YT1]", RegexOptions.IgnoreCase);
        }
    }
}
