using System;
using System.Globalization;
using System.Windows.Data;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.Controls
{
    /// <summary>
    /// Formats a number using the decimal place count supplied as the second bound value. The first
    /// value is the number and the second should be an int; otherwise the default precision is used.
    /// </summary>
    public class ValuePrecisionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // This is a fresh invariant NumberFormatInfo, so the separator is always "." whatever
            // the culture argument says.
            var format = new NumberFormatInfo();
            format.NumberDecimalDigits = values[1] is int digits ? digits : format.NumberDecimalDigits;
            switch (values[0])
            {
                // With NumberDecimalDigits set to 2, the value 3.456m formats as "3.46".
                case decimal d: return d.ToString("f", format);
                case int i: return i.ToString("f", format);
                case float f: return f.ToString("f", format);
                case double d: return d.ToString("f", format);
                default: return values[0];
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case string s:
                    // Parsing uses the same invariant format as Convert, so the displayed text is
                    // read back the same way whatever the current thread culture.
                    // Decimal is tried first, and it accepts any integer text that int would.
                    if (decimal.TryParse(s, NumberStyles.Number, NumberFormatInfo.InvariantInfo, out decimal d)) { return new object[] { d }; }
                    if (int.TryParse(s, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out int i)) { return new object[] { i }; }
                    if (float.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo, out float f)) { return new object[] { f }; }
                    if (double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo, out double g)) { return new object[] { g }; }
                    break;
            }
            // Unparseable or non-string input is handed back unchanged as the single source value.
            return new[] { value };
        }
    }
}
