/*
 * Static helpers for SQL literals and loosely typed values: quoting a string, converting values
 * that may be null or DBNull, and testing whether text parses as a number or a date.
 */
using System;
using System.Globalization;
using Microsoft.Extensions.Logging;

namespace PriraTor.Data
{
	public class SqlValue 
	{
		public static string Quote(string value)
		{
			// Doubles embedded quotes, so O'Brien gives 'O''Brien'; null gives ''.
			return "'" + value?.Replace("'", "''") + "'";
		}

		public static string ToNonNullString(object value)
		{
			if (value != null && value != DBNull.Value)
				return value.ToString();

			return string.Empty;
		}

		public static T ConvertTo<T>(object value)
		{
			// This is a cast, not a conversion: a boxed int read as long throws
			// InvalidCastException, while null and DBNull give default(T).
			if (value != null && value != DBNull.Value)
				return (T)value;

			return default(T);
		}

		/// <summary>
		/// Parses with the current culture, so separators and signs follow the culture's settings.
		/// </summary>
		public static bool IsInt32(string value)
		{
			int int_value = 0;
			return int.TryParse(value, out int_value);
		}
    
		public static bool IsDecimal(string value)
		{
			decimal decimal_value = 0;
			return decimal.TryParse(value, out decimal_value);
		}

		public static bool IsDouble(string value)
		{
			double double_value = 0;
			return double.TryParse(value, out double_value);
		}
    
		/// <summary>
		/// True if the current culture, the day-first en-AU culture or the invariant culture can
		/// parse the text, so day 13 written first fails month-first cultures but passes under
		/// en-AU.
		/// </summary>
		public static bool IsDateTime(string value_to_test)
		{
			DateTime date_value = DateTime.MinValue;
			return (
				// Test current culture
				DateTime.TryParse(
					value_to_test,
					CultureInfo.CurrentCulture,
					DateTimeStyles.NoCurrentDateDefault,
					out date_value) ||

				// Test Australian culture
				DateTime.TryParse(
					value_to_test,
					CultureInfo.CreateSpecificCulture("en-AU"),
					DateTimeStyles.NoCurrentDateDefault,
					out date_value) ||

				// Test invariant culture
				DateTime.TryParse(
					value_to_test,
					CultureInfo.InvariantCulture,
					DateTimeStyles.NoCurrentDateDefault,
					out date_value));
		}
	}
}
