/*
 * Contract for a dialog whose bounds, state and startup location can be set, and which is shown
 * modally over an owner handle, with load and close callbacks.
 */
using System;
using System.Windows;

namespace PriraTor.Connectors.Sdk.UI
{
    internal interface IDialog
    {
        Rect WindowRect { get; set; }
        WindowState WindowState { get; set; }
        WindowStartupLocation StartupLocation { get; set; }
        bool AllowResize { get; }
        object ShowDialog(IntPtr owner_handle);
        System.Windows.Forms.IWin32Window AsWin32Window();
        Action LoadCallback { get; set; }
        Action CloseCallback { get; set; }
    }
}
