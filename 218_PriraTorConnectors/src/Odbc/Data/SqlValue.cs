/*
 * Static helpers that build SQL literal text and test or convert values read from result sets;
 * null and DBNull are treated alike.
 */
using System;
using System.Globalization;

namespace PriraTor.Connectors.Odbc.Data
{
    internal static class SqlValue
    {
        /// <summary>
        /// Doubles each single quote and then wraps the text in quotes, so it's becomes 'it''s' and
        /// null becomes ''.
        /// </summary>
        public static string Quote(string value) => "'" + value?.Replace("'", "''") + "'";

        public static string ToNonNullString(object value) => value != null && value != DBNull.Value ? value.ToString() : string.Empty;

        /// <summary>
        /// This is a cast, not a conversion: a boxed long read as int throws InvalidCastException.
        /// </summary>
        public static T ConvertTo<T>(object value) => value != null && value != DBNull.Value ? (T)value : default;

        public static bool IsInt32(string value) => int.TryParse(value, out int _);

        public static bool IsDecimal(string value) => decimal.TryParse(value, out decimal _);

        public static bool IsDouble(string value) => double.TryParse(value, out double _);

        /// <summary>
        /// Tries the current culture, then en-AU, then the invariant culture, so text that parses
        /// in any one of them counts as a date.
        /// </summary>
        public static bool IsDateTime(string value_to_test) => DateTime.TryParse(value_to_test, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out DateTime _) || DateTime.TryParse(value_to_test, CultureInfo.CreateSpecificCulture("en-AU"), DateTimeStyles.NoCurrentDateDefault, out DateTime _) || DateTime.TryParse(value_to_test, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out DateTime _);
    }
}
