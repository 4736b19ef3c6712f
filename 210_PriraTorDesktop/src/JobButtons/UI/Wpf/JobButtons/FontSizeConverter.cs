/*
 * Is a one-way WPF converter that scales a numeric font size by Multiplier, floored at Minimum. It
 * accepts int or double. Other inputs return UnsetValue so the binding falls back to its default,
 * and converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;

internal class FontSizeConverter : IValueConverter
{
    public double Multiplier { get; set; }
    public double Minimum { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is int int_input_size) return ConvertCore(int_input_size);
        else if (value is double double_input_size) return ConvertCore(double_input_size);
        else return DependencyProperty.UnsetValue;
    }

    /// <summary>
    /// For example, with Multiplier 0.5 and Minimum 10, an input of 16 gives max(8, 10) = 10.
    /// </summary>
    private double ConvertCore(double input_size) => Math.Max(input_size * Multiplier, Minimum);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
