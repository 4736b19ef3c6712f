using System.Windows;
using System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// Window contract shared by WPF and Windows Forms dialogs so they can be positioned and owned the
/// same way.
/// </summary>
internal interface IDialog
{
    /// <summary>
    /// Size and position on desktop.
    /// </summary>
    Rect WindowRect { get; set; }

    /// <summary>
    /// Normal, minimized, maximized.
    /// </summary>
    WindowState WindowState { get; set; }

    /// <summary>
    /// Manual window position or automatic.
    /// </summary>
    WindowStartupLocation StartupLocation { get; set; }

    /// <summary>
    /// True if the window has a size grip or maximizing is enabled.
    /// </summary>
    bool AllowResize { get; }

    /// <summary>
    /// Shows the Window as a modal window, with a specified owner.
    /// </summary>
    object ShowDialog(IntPtr owner_handle);

    /// <summary>
    /// Provides a Win32-style handle to a window object.
    /// </summary>
    IWin32Window AsWin32Window();

    /// <summary>
    /// Called when the dialog loads.
    /// </summary>
    Action LoadCallback { get; set; }

    /// <summary>
    /// Called when the dialog closes.
    /// </summary>
    Action CloseCallback { get; set; }
}
