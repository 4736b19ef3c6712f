/*
 * Turns an enum value into a boolean that is true when it equals the converter parameter, and
 * turns true back into that enum value; the parameter may be an enum value or the name of a
 * member.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PriraTor.UI.Wpf.Framework.Converters;

/// <summary>
/// Converts Enum to and from booleans.
/// </summary>
[ValueConversion(typeof(Enum), typeof(bool))]
public class EnumToBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        switch (parameter)
        {
            // Boxed enum equality needs both the type and the value to match.
            case Enum enumParameter:
                return enumParameter.Equals(value);

            case string enumString:
                // The bound value must be a declared member of its own enum type before the name
                // is parsed as that type; for a value Red, the parameter "Red" gives true and
                // "Blue" gives false.
                if (Enum.IsDefined(value.GetType(), value))
                {
                    object enumValue = Enum.Parse(value.GetType(), enumString);
                    return enumValue.Equals(value);
                }

                break;
        }

        // Any other parameter type, a null parameter, or an undeclared value such as an undeclared
        // flag combination gives UnsetValue.
        return DependencyProperty.UnsetValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        switch (parameter)
        {
            case Enum enumParameter:
                // Only true writes the enum back; false returns DoNothing, leaving the source
                // unchanged.
                if (value.Equals(true))
                    return enumParameter;

                return Binding.DoNothing;

            case string enumString:
                {
                    // The name is parsed against the binding's target type, before the boolean is
                    // checked.
                    object result = Enum.Parse(targetType, enumString);

                    if (value.Equals(true))
                        return result;
                    else
                        return Binding.DoNothing;
                }
         }

        return DependencyProperty.UnsetValue;
    }
}
