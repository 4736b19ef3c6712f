using System.Windows;
using System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
///     Defines a dialog that the system understands enough to set its position and run
/// </summary>
internal interface IDialog
{
    /// <summary>
    ///     Gets or sets the window rect
    /// </summary>
    Rect WindowRect { get; set; }

    /// <summary>
    ///     Gets or sets the window state
    /// </summary>
    WindowState WindowState { get; set; }

    /// <summary>
    ///     Gets or sets the startup location
    /// </summary>
    WindowStartupLocation StartupLocation { get; set; }

    bool AllowResize { get; }

    /// <summary>
    /// Shows the dialog modally over the given owner handle. The type of the returned result is
    /// left to the implementation.
    /// </summary>
    object ShowDialog(nint owner_handle);

    IWin32Window AsWin32Window();

    /// <summary>
    /// Optional hook for when the dialog loads; may be null.
    /// </summary>
    Action? LoadCallback { get; set; }

    Action? CloseCallback { get; set; }
}
