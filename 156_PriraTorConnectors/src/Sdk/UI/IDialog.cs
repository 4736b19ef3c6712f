using System;
using System.Windows;
using Forms=System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// Represents a window type
/// </summary>
internal interface IDialog
{
    /// <summary>
    /// Holds the window bounds in WPF Rect form, even for a Windows Forms based dialog.
    /// </summary>
    Rect WindowRect { get; set; }
    WindowState WindowState { get; set; }
    WindowStartupLocation StartupLocation { get; set; }
    /// <summary>
    /// Tells the caller whether the window may be resized.
    /// </summary>
    bool AllowResize { get; }

    /// <summary>
    /// Shows the window
    /// </summary>
    /// <param name="owner_handle">The handle of the parent of the window to show</param>
    object ShowDialog(nint owner_handle);

    /// <summary>
    /// Returns the Form as an iWin32 interface
    /// </summary>
    Forms.IWin32Window AsWin32Window ();

    /// <summary>
    /// Callbacks run when the window loads and when it closes.
    /// </summary>
    Action LoadCallback { get; set; }
    Action CloseCallback { get; set; }
}
