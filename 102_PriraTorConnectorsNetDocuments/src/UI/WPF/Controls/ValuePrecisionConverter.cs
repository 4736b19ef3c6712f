/*
 * A multi-value converter that formats a number with a bound count of decimal places and parses
 * edited text back into a number. Convert expects the value first and the place count second, and
 * ConvertBack returns a one-element array holding the parsed result.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PriraTor.Connectors.NetDocuments.UI.WPF.Controls
{
    public class ValuePrecisionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[1] must be an int; the "f" format then prints exactly that many decimals,
            // e.g. 3 with 2 places shows "3.00" (separator from the current thread culture).
            var nfi = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            nfi.NumberDecimalDigits = (int)values[1]; // values[1] is the decimalplaces property
            if (values[0] is decimal)
            {
                decimal d = (decimal)values[0]; // 0 is the value
                return d.ToString("f", nfi);
            }
            if (values[0] is int)
            {
                int i = (int)values[0];
                return i.ToString("f", nfi);
            }

            if (values[0] is float)
            {
                float f = (float)values[0];
                return f.ToString("f", nfi);
            }
            if (values[0] is double)
            {
                double d = (double)values[0];
                return d.ToString("f", nfi);
            }
            // Values of other types, including null, are passed through unformatted.
            return values[0];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Parsing uses the current culture and tries decimal first, so int, float and double
            // are reached only for text that decimal rejects. For example, "1e5" fails as decimal
            // and as int but parses as float 100000.
            if (value is string)
            {
                decimal finalValue;
                if (decimal.TryParse((string)value, out finalValue))
                {
                    return new object[] { finalValue };
                }
                int finalValue1;
                if (int.TryParse((string)value, out finalValue1))
                {
                    return [finalValue1];
                }
                float finalValue2;
                if (float.TryParse((string)value, out finalValue2))
                {
                    return [finalValue2];
                }
                double finalValue3;
                if (double.TryParse((string)value, out finalValue3))
                {
                    return [finalValue3];
                }
            }
            // A string that no type accepts, or a value that is not a string, comes back
            // unchanged.
            return [value];
        }
    }
}
