/*
 * Scales a bound double by Factor. NaN or non-double input yields UnsetValue so the binding uses
 * its fallback, and converting back is not supported.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;

internal sealed class MultiplyDoubleValueConverter : IValueConverter
{
    public double Factor { get; set; }

    public object Convert(object value, Type target_type, object parameter, CultureInfo culture)
    {
        if (value is double x && !double.IsNaN(x))
        {
            return x * Factor;
        }
        return DependencyProperty.UnsetValue;
    }

    public object ConvertBack(object value, Type target_type, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
