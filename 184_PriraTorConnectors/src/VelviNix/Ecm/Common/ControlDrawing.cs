// Written for the build: stops and restarts a control's painting while many child controls are changed.
using System.Windows.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.Common;

internal static class ControlDrawing
{
    private const int WM_SETREDRAW = 0x000B;

    public static void Suspend(Control control)
    {
        // Nothing is sent until the window handle exists, because reading Handle earlier would
        // create it just to stop drawing.
        if (control.IsHandleCreated)
        {
            var message = Message.Create(control.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
            NativeWindow.FromHandle(control.Handle)?.DefWndProc(ref message);
        }
    }

    public static void Resume(Control control)
    {
        if (control.IsHandleCreated)
        {
            // A wParam of 1 turns drawing back on; Suspend sends 0 to turn it off.
            var message = Message.Create(control.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            NativeWindow.FromHandle(control.Handle)?.DefWndProc(ref message);
            // The control and its children are invalidated so that changes made while drawing was
            // off get painted.
            control.Invalidate(true);
        }
    }
}
