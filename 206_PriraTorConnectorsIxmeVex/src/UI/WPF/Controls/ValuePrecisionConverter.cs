/*
 * Formats a number as fixed-point text, taking the digit count from a second bound value, and
 * parses such text back into a number for the first bound value.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.Controls
{
    public class ValuePrecisionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast requires values[1] to be a boxed int, or it throws. A new NumberFormatInfo
            // is culture-independent, so the decimal separator is "." and "f" writes no group
            // separators, which keeps the text parseable by ConvertBack.
            var formatInfo = new NumberFormatInfo
            {
                NumberDecimalDigits = (int)values[1],
            };

            // "f" with no precision uses NumberDecimalDigits: 3.14159m with values[1] = 2 gives
            // "3.14", and int 5 gives "5.00". Any other type, including null, is returned as is.
            return values[0] switch
            {
                decimal d => d.ToString("f", formatInfo),
                int i => i.ToString("f", formatInfo),
                float f => f.ToString("f", formatInfo),
                double d => d.ToString("f", formatInfo),
                _ => values[0]
            };
        }

        /// <summary>
        /// Returns a one-element array with the parsed value for the first source. Non-string
        /// input, or text that no parser accepts, comes back unchanged inside the array.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (value is string text)
            {
                // Parses with the invariant culture, as Convert formats with the invariant ".".
                // Decimal is tried first, so in practice most numeric text comes back as decimal.
                if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var dec))
                {
                    return new object[] { dec };
                }
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i))
                {
                    return new object[] { i };
                }
                if (float.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var f))
                {
                    return new object[] { f };
                }
                if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var d))
                {
                    return new object[] { d };
                }
            }

            return new object[] { value };
        }
    }
}
