/*
 * Abstracts a dialog so callers can set its rectangle, state and startup location, show it modally
 * against a native owner handle, wrap it as a Win32 window, and hook load and close callbacks.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI
{
    // ReSharper disable once InconsistentNaming
    internal interface IDialog
    {
        Rect WindowRect { get; set; }
        WindowState WindowState { get; set; }
        WindowStartupLocation StartupLocation { get; set; }
        bool AllowResize { get; }

        object ShowDialog(IntPtr owner_handle);
        IWin32Window AsWin32Window();

        Action LoadCallback { get; set; }
        Action CloseCallback { get; set; }
    }
}
