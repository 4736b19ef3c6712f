using System;
using System.Globalization;

namespace PriraTor.Desktop.UI.WinForms
{
    /// <summary>
    /// Reads numbers typed into the forms' text boxes and grid cells; text that is not a number gives the default.
    /// </summary>
    internal static class ValueConversionExtensions
    {
        public static int ToInt32(this string? text, int default_value) =>
            int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out var value) ? value : default_value;

        public static decimal ToDecimal(this object? value, decimal default_value = 0m) => value switch
        {
            null or DBNull => default_value,
            decimal d => d,
            IConvertible convertible when value is not string => Convert.ToDecimal(convertible, CultureInfo.CurrentCulture),
            _ => decimal.TryParse(value.ToString(), NumberStyles.Number, CultureInfo.CurrentCulture, out var parsed) ? parsed : default_value,
        };
    }
}
