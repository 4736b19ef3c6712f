/*
 * A dialog's placement, window state, modal display against an owner handle, WinForms window view,
 * and load and close callbacks.
 */
using System;
using System.Windows;

namespace PriraTor.Connectors.Sdk.UI;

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
