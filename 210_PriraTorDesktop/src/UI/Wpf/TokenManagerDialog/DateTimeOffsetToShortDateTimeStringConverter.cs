/*
 * One-way WPF converter that shows a DateTimeOffset as local time in the general "G" pattern of
 * the current culture, not of the culture argument. Any other value gives UnsetValue, and
 * ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PriraTor.Desktop.UI.Wpf.TokenManagerDialog;

[ValueConversion( typeof(DateTimeOffset), typeof(string) )]
class DateTimeOffsetToShortDateTimeStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is DateTimeOffset)
        {
            return ((DateTimeOffset)value).LocalDateTime.ToString("G");
        }

        return DependencyProperty.UnsetValue;
    }
    
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
