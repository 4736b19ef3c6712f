using System.Windows.Controls;
using System.Windows.Input;
using ComboBox = System.Windows.Controls.ComboBox;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

/// <summary>
/// Combo box that lets Enter pass on to the field panel, where a plain ComboBox would mark it
/// handled.
/// </summary>
internal class FieldValueComboBox : ComboBox
{
    // This method fires (bubbles up) after the OnPreviewKeyDown but before the subclassed OnKeyDown method is executed.
    // This means OnPreviewKeyDown must mark input as not handled in order to allow subclassed OnKeyDown execution.
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        base.OnPreviewKeyDown(e);
        if (e.Key == Key.Enter)
        {
            // Undoes the Handled flag the base class may set, so Enter still reaches the key-down
            // handling that follows.
            e.Handled = false;  // Mark event as not handled so that the Enter key is passed on
        }
    }

    // This method fires (tunnels down) after the OnKeyDown method is executed.
    // This means this method can set Handled to true to overwrite the work done in the OnKeyDown method.
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (e.Key == Key.Enter)
        {
            // Without this the field panel would never see Enter pressed in a combo box.
            e.Handled = false;  // Mark event as not handled so that the Enter key reaches the field panel
        }
    }

    private delegate void KeyDownDelegate(KeyEventArgs e);
}
