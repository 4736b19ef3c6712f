// Written for the build (not shipped): the converter the route editor's import-connector view binds its expander
// toggles through (ToggleButton.IsChecked <-> Expander.IsExpanded, two-way).
using System;
using System.Globalization;
using System.Windows.Data;

namespace PriraTor.Desktop.UI.Wpf;

/// <summary>
/// Turns a bound value into a boolean: a boolean stays as it is, null is false, and any other object is true.
/// Back from a nullable boolean (a three-state toggle), null is false.
/// </summary>
[ValueConversion(typeof(object), typeof(bool))]
internal class ProcessingObjectToBoolean : IValueConverter
{
    public object Convert(object? value, Type target_type, object parameter, CultureInfo culture)
    {
        return value switch
        {
            bool flag => flag,
            null => false,
            _ => true,
        };
    }

    public object ConvertBack(object? value, Type target_type, object parameter, CultureInfo culture)
    {
        return value is bool flag && flag;
    }
}
