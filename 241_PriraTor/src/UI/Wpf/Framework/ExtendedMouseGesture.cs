/*
 * A mouse gesture that matches an input event when the configured extra mouse button is currently
 * pressed on the event's mouse device.
 */
using Microsoft.VisualBasic;
using System.Windows.Input;

namespace PriraTor.UI.Wpf.Framework;

public class ExtendedMouseGesture : MouseGesture
{
    private readonly MouseButton _mouseButton;

    public ExtendedMouseGesture(MouseButton mouse_button)
    {
        _mouseButton = mouse_button;
    }

    /// <summary>
    /// The target element and the modifier keys are ignored; only the button state read from the
    /// event's device decides the match.
    /// </summary>
    public override bool Matches(object target_element, InputEventArgs event_args)
    {
        // Events whose device is not a mouse never match.
        if (event_args.Device is MouseDevice md)
        {
            // Only the two extra buttons have cases, so a gesture built with any other button
            // never matches.
            switch (_mouseButton)
            {
                case MouseButton.XButton1:
                    {
                        if (md.XButton1 == MouseButtonState.Pressed)
                        {
                            return true;
                        }
                    }
                    break;

                case MouseButton.XButton2:
                    {
                        if (md.XButton2 == MouseButtonState.Pressed)
                        {
                            return true;
                        }
                    }
                    break;
            }
        }

        return false;
    }
}
