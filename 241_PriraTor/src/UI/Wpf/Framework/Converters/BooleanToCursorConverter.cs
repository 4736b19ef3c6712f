/*
 * Maps a bound boolean to one of two configurable cursors and back, returning null for anything it
 * cannot map.
 */
using System;
using System.Windows.Data;
using System.Windows.Input;

namespace PriraTor.UI.Wpf.Framework.Converters;

using BooleanToCursorConverterBase = IValueConverter;

[ValueConversion(typeof(bool), typeof(Cursor))]
public class BooleanToCursorConverter : BooleanToCursorConverterBase
{
    public Cursor? TrueValue { get; set; }
    public Cursor? FalseValue { get; set; }

    public object? Convert(object? value, Type target_type, object? parameter, System.Globalization.CultureInfo culture)
    {
        if (value is bool b)
        {
            // False gives FalseValue and true gives TrueValue, so an unset property yields a null
            // cursor.
            return b == false ? FalseValue : TrueValue;
        }

        // Non-boolean input, including null, converts to null.
        return null;
    }

    public object? ConvertBack(object? value, Type target_type, object? parameter, System.Globalization.CultureInfo culture)
    {
        if (value is Cursor c)
        {
            // TrueValue is tested first, so if both properties hold the same cursor, converting
            // back gives true.
            if (c == TrueValue)
            {
                return true;
            }
            else if (c == FalseValue)
            {
                return false;
            }
        }

        // A cursor matching neither property, or a value that is not a Cursor, converts back to
        // null.
        return null;
    }
}
