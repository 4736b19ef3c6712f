/*
 * Describes a dialog that can be sized, placed and shown modally over an owner handle. It can also
 * be exposed as a Win32 window and given load and close callbacks.
 */
using System.Windows;

namespace PriraTor.Connectors.Sdk.UI
{
    interface IDialog
    {
        Rect WindowRect { get; set; }
        WindowState WindowState { get; set; }
        WindowStartupLocation StartupLocation { get; set; }
        bool AllowResize { get; }
        object ShowDialog(System.IntPtr owner_handle);
        System.Windows.Forms.IWin32Window AsWin32Window();
        System.Action LoadCallback { get; set; }
        System.Action CloseCallback { get; set; }
    }
}
