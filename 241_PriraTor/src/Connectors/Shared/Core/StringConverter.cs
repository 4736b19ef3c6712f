/*
 * Parses strings into numbers, Guids, dates, times and booleans, using the current culture for
 * numbers and times. Each strict converter throws a plain Exception that names the input.
 * ForceConvertToInteger substitutes a caller-chosen fallback instead, and ConvertToBoolean never
 * fails.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Shared.Core;

internal static class StringConverter
{
    /// <summary>
    /// ConvertToTime tries these formats: 12-hour without a designator, 12-hour with an AM/PM
    /// designator, and 24-hour. "14:05:00" fits only the last one, and "02:05:00 PM" fits only the
    /// second.
    /// </summary>
    private static readonly string[] TIME_FORMATS = ["hh:mm:ss", "hh:mm:ss tt", "HH:mm:ss"];

    public static decimal ConvertToCurrency(string input_string)
    {
        // Currency style accepts the culture's currency symbol, group separators and parenthesised
        // negatives. Under a culture that uses "$", the input "($1,234.50)" gives -1234.50.
        if (!decimal.TryParse(input_string, NumberStyles.Currency, CultureInfo.CurrentCulture.NumberFormat, out decimal decimal_value))
        {
            throw new Exception("Unable to convert string to currency: " + input_string);
        }

        return decimal_value;
    }

    public static int ConvertToInteger(string input_string)
    {
        if (!int.TryParse(input_string, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out int int_value))
        {
            throw new Exception("Unable to convert string to integer: " + input_string);
        }

        return int_value;
    }
    
    /// <summary>
    /// Returns force_invalid_values_to for null, empty or unparsable input instead of throwing.
    /// </summary>
    public static int ForceConvertToInteger(string input_string, int force_invalid_values_to)
    {
        if (!int.TryParse(input_string, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out int int_value))
        {
            return force_invalid_values_to;
        }

        return int_value;
    }

    public static decimal ConvertToDecimal(string input_string)
    {
        if (!decimal.TryParse(input_string, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out decimal decimal_value))
        {
            throw new Exception("Unable to convert string to decimal: " + input_string);
        }

        return decimal_value;
    }

    public static Guid ConvertToGuid(string input_string)
    {
        if (!Guid.TryParse(input_string, out Guid guid_value))
        {
            throw new Exception("Unable to convert string to guid: " + input_string);
        }

        return guid_value;
    }

    public static DateTime ConvertToDate(string input_string)
    {
        if (!DateTime.TryParse(input_string, out DateTime date_value))
        {
            throw new Exception("Unable to convert string to date: " + input_string);
        }

        return date_value;
    }

    public static DateTime ConvertToTime(string input_string)
    {
        // The formats carry only time fields, so the resulting DateTime takes the current date.
        if (!DateTime.TryParseExact(input_string, TIME_FORMATS, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out DateTime date_value))
        {
            throw new Exception("Unable to convert string to time: " + input_string);
        }

        return date_value;
    }

    public static bool ConvertToBoolean(string input_string)
    {
        // True when the input contains Y, T or 1 anywhere, ignoring case. So "yes", "True" and "1"
        // give true, while "no", "0" and null give false.
        return !string.IsNullOrEmpty(input_string) && Regex.IsMatch(input_string, "[YT1]", RegexOptions.IgnoreCase);
    }
}
