using System.Windows.Input;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

internal class CustomCheckBox : System.Windows.Controls.CheckBox
{
    /// <summary>
    /// Clears IsPressed when capture is lost, so the box does not stay drawn pressed after capture
    /// is taken away mid-click.
    /// </summary>
    protected override void OnLostMouseCapture(MouseEventArgs e)
    {
        // If this control lost mouse capture, the click mode isn't hover
        // and the space key isn't held down, reset the IsPressed state
        if ((e.OriginalSource == this) &&
            (ClickMode != System.Windows.Controls.ClickMode.Hover) &&
            (!Keyboard.IsKeyDown(Key.Space)))
        {
            IsPressed = false;
        }
    }
}
