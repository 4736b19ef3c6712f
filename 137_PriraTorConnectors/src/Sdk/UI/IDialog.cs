using System.Windows;
using System.Windows.Forms;
using Rect = System.Windows.Rect;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// Interface for Integration Platform objects.
/// </summary>
internal interface IDialog
{
    /// <summary>
    /// Allows the Position to be set
    /// </summary>
    Rect WindowRect { get; set; }

    /// <summary>
    /// The Window State
    /// </summary>
    Sdk.UI.WindowState WindowState { get; set; }

    /// <summary>
    /// The Startup Location of the Window Object.
    /// </summary>
    Sdk.UI.WindowStartupLocation StartupLocation { get; set; }

    /// <summary>
    /// True if the dialog allows resizing, but will ignore defined size
    /// </summary>
    bool AllowResize { get; }
    
    /// <summary>
    /// Shows a modal version of the window
    /// </summary>
    /// <param name="owner_handle">The owner of the modal window</param>
    /// <returns>Whether the modal was executed or not and it's return status</returns>
    object ShowDialog(IntPtr owner_handle);

    /// <summary>
    /// Gets the window as an IWin32Window object
    /// </summary>
    /// <returns>IWin32Window object</returns>
    IWin32Window AsWin32Window();

    /// <summary>
    /// The load event for this object.
    /// </summary>
    Action LoadCallback { get; set; }
    
    /// <summary>
    /// The close event for this object.
    /// </summary>
    Action CloseCallback { get; set; }
}
