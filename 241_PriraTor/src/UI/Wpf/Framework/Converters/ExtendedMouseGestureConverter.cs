/*
 * Extends the standard mouse gesture converter so that gesture text naming either extra mouse
 * button produces an ExtendedMouseGesture for that button.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;

namespace PriraTor.UI.Wpf.Framework.Converters;

public class ExtendedMouseGestureConverter : MouseGestureConverter
{
    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object source)
    {
        switch (source.ToString())
        {
            // These two names are matched exactly and case-sensitively.
            case "XButton1":
                return new ExtendedMouseGesture(MouseButton.XButton1);
            case "XButton2":
                return new ExtendedMouseGesture(MouseButton.XButton2);

            default:
                // Any other text goes to the standard converter.
                return base.ConvertFrom(context!, culture!, source);
        }
    }
}
