/*
 * A mouse binding whose Gesture property, when set from XAML text, is converted through
 * ExtendedMouseGestureConverter, so the extra mouse buttons can be named.
 */
using PriraTor.UI.Wpf.Framework.Converters;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Markup;

namespace PriraTor.UI.Wpf.Framework;

public class ExtendedMouseBinding : MouseBinding
{
    /// <summary>
    /// Overriding only to attach these attributes; the getter and setter pass straight to the base.
    /// </summary>
    [ValueSerializer(typeof(MouseGestureValueSerializer))]
    [TypeConverter(typeof(ExtendedMouseGestureConverter))]
    public override InputGesture Gesture
    {
        get => base.Gesture;
        set => base.Gesture = value;
    }
}
