/*
 * Converts the System.Drawing colours held by the tool view models into WPF brushes for one-way
 * binding, copying the alpha and RGB channels into a SolidColorBrush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using MediaColor = System.Windows.Media.Color;
using Brush = System.Drawing.Brush;

namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar;

[ValueConversion(typeof(System.Drawing.Color), typeof(Brush))]
internal class ColorToBrushConverter : IValueConverter
{
    public object Convert(object? value, Type target_type, object parameter, CultureInfo culture)
    {
        if (value is System.Drawing.Color colour)
        {
            // Example: A=128, R=255, G=0, B=0 becomes a half-transparent red brush.
            return new SolidColorBrush(MediaColor.FromArgb(colour.A, colour.R, colour.G, colour.B));
        }
        // UnsetValue tells the binding that no value was produced, so the target uses its fallback
        // or default value instead of receiving null.
        return System.Windows.DependencyProperty.UnsetValue;
    }

    public object ConvertBack(object? value, Type target_type, object parameter, CultureInfo culture)
    {
        throw new System.NotSupportedException();
    }
}
