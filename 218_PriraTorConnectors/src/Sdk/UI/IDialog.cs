/*
 * Common shape for a dialog built on either WPF or Windows Forms, which is why both are imported.
 * Position uses the WPF Rect, state and startup use this namespace's own enums, ShowDialog returns
 * object so it can carry a Forms DialogResult or a WPF nullable bool, and AsWin32Window gives
 * Windows Forms code an owner.
 */
using System.Windows;
using WForms = System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// Callers set LoadCallback and CloseCallback to hook into the window's lifetime without knowing
/// which UI framework backs it.
/// </summary>
internal interface IDialog
{
    /// <summary>
    /// Set the rect of the window. Units are rfec to the top level display (i.e. Screens.DeviceIndependentBounds)
    /// Not supported for standard Windows Forms
    /// </summary>
    Rect WindowRect { get; set; }

    /// <summary>
    /// Return/Set current window state
    /// </summary>
    WindowState WindowState { get; set; }

    /// <summary>
    /// Return/Set window startup location
    /// </summary>
    WindowStartupLocation StartupLocation { get; set; }

    /// <summary>
    /// Returns false for sized to content windows (e.g. custom MessageBox) and SizeToContent windows (e.g. standard MessageBox)
    /// </summary>
    bool AllowResize { get; }

    /// <summary>
    /// Show this dialog
    /// </summary>
    /// <param name="owner_handle"></param>
    /// <returns>
    /// A dialog returned as enumeration or any object type from DialogResult
    /// or use nullable bool from WPF dialog
    /// </returns>
    object ShowDialog(nint owner_handle);

    /// <summary>
    /// Convert this IDialog to a System.Windows.Forms.IWin32Window, used when the client wants to open a modal dialog from a kind of
    /// no IDialog type
    /// </summary>
    /// <returns></returns>
    WForms.IWin32Window AsWin32Window();

    /// <summary>
    /// Callback from the Widows or Forms Load event
    /// </summary>
    Action LoadCallback { get; set; }

    /// <summary>
    /// Callback from the Windows or Forms Closing event
    /// </summary>
    Action CloseCallback { get; set; }
}
