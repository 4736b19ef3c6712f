// Written for the build (not shipped): the form helper the desktop client's (210) progress manager calls to put a
// dialog in the middle of its owner's bounds.
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Windows.WinForms;

public static class WinFormWindow
{
    /// <summary>
    /// Places the form centred over <paramref name="owner_bounds"/> (screen coordinates), kept inside the working area
    /// of the screen the owner is on. Empty bounds leave the form where it is.
    /// </summary>
    public static void CenterForm(Form form, Rectangle owner_bounds)
    {
        if (owner_bounds.IsEmpty)
        {
            return;
        }

        var working_area = Screen.FromRectangle(owner_bounds).WorkingArea;
        var left = owner_bounds.Left + (owner_bounds.Width - form.Width) / 2;
        var top = owner_bounds.Top + (owner_bounds.Height - form.Height) / 2;
        left = Math.Max(working_area.Left, Math.Min(left, working_area.Right - form.Width));
        top = Math.Max(working_area.Top, Math.Min(top, working_area.Bottom - form.Height));

        form.StartPosition = FormStartPosition.Manual;
        form.Location = new Point(left, top);
    }
}
