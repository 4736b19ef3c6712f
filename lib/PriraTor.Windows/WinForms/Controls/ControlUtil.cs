// Written for the build (lib/PriraTor.Windows): stops and restarts a control's painting around bulk changes
// (the KFI forms' recognition panels, the image tags grid, image views and editors: control.SuspendDrawing()).
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PriraTor.Windows.WinForms.Controls;

public static class ControlUtil
{
    private const int WM_SETREDRAW = 0x000B;

    /// <summary>Stops the control (and its children) from repainting until <see cref="ResumeDrawing"/>.</summary>
    public static void SuspendDrawing(this Control control)
    {
        if (control.IsHandleCreated)
        {
            SendMessage(control.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }
    }

    /// <summary>Lets the control repaint again and repaints it now.</summary>
    public static void ResumeDrawing(this Control control)
    {
        if (control.IsHandleCreated)
        {
            SendMessage(control.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
        }
        control.Refresh();
    }

    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);
}
