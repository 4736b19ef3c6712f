/*
 * Describes a dialog that a host can size, position and show against a native owner window handle,
 * with load and close callbacks.
 */
using System;

namespace PriraTor.Connectors.Sdk.UI;

interface IDialog
{
    Action LoadCallback { get; set; }
    Action CloseCallback { get; set; }

    System.Windows.Rect WindowRect { get; set; }
    WindowState WindowState { get; set; }
    WindowStartupLocation StartupLocation { get; set; }
    bool AllowResize { get; }

    object ShowDialog(nint owner_handle);
    System.Windows.Forms.IWin32Window AsWin32Window();
}
