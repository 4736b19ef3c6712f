/*
 * Formats a number as a fixed-point string using the digit count passed as the second bound value,
 * and parses edited text back into a number. ConvertBack tries decimal, then int, float and double
 * with the invariant culture, returning the first success or the original value.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.Controls;

public class ValuePrecisionConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // A new NumberFormatInfo uses "." as separator; values[1] must be a boxed int or the cast
        // throws. Example: 3.14159 with 2 gives "3.14".
        var format = new NumberFormatInfo
        {
            NumberDecimalDigits = (int)values[1]
        };

        return values[0] switch
        {
            decimal d => d.ToString("f", format),
            int i => i.ToString("f", format),
            float f => f.ToString("f", format),
            double d1 => d1.ToString("f", format),
            _ => values[0]
        };
    }

    /// <summary>
    /// Text such as "1e5" fails decimal's Number style, which disallows exponents, but parses as
    /// float. Non-strings and unparsable text come back unchanged.
    /// </summary>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
        value is string strValue
            ? decimal.TryParse(strValue, NumberStyles.Number, CultureInfo.InvariantCulture, out var dValue)
                ? new object[] { dValue }
                : int.TryParse(strValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var iValue)
                    ? new object[] { iValue }
                    : float.TryParse(strValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var fValue)
                        ? new object[] { fValue }
                        : double.TryParse(strValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var d1Value)
                            ? new object[] { d1Value }
                            : new[] { value }
            : new[] { value };
}
