using PriraTor.Connectors.Sdk.Client;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// Specifies start position of a window
/// </summary>
public enum WindowStartupLocation
{
    /// <summary>
    /// Top and Left are used.
    /// </summary>
    Manual,
    /// <summary>
    /// The parent window is used to determine where to show the window. The child window is over parent window.
    /// </summary>
    CenterOwner,
    /// <summary>
    ///Top and Left are set programmatically to center the window on the screen.
    /// </summary>
    CenterScreen,
    /// <summary>
    /// Like CenterOwner but moved down/right to line the top corners up.
    /// </summary>
    StaggeredParent
}

/// <summary>
/// A local enum separate from the WPF and WinForms window-state types, so dialogs of either kind
/// share one set of values.
/// </summary>
public enum WindowState
{
    /// <summary>
    /// the Window is displayed in its default state.
    /// </summary>
    Normal,
    /// <summary>
    /// the Window is minimized.
    /// </summary>
    Minimized,
    /// <summary>
    /// the Window is maximized.
    /// </summary>
    Maximized
}

/// <summary>
/// Forms and WPF windows get matching overloads; positions come either as a WindowPosition value or
/// as an ISetting that stores one between sessions.
/// </summary>
public interface IWindowManager
{
    /// <summary>
    /// Position a dialog window
    /// </summary>
    /// <param name="form">The form to position</param>
    /// <param name="position">The remembered window position</param>
    /// <param name="owner_handle">The connector window handle</param>
    /// <param name="startup_location">Default startup location is set when there isn't a position history for this window</param>
    void PositionDialog(Form form, WindowPosition position, nint owner_handle,
        WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        Rectangle manual_position = default);

    /// <summary>
    /// WPF counterpart of the form overload above; manual_position uses a WPF Rect instead of a
    /// drawing Rectangle.
    /// </summary>
    void PositionDialog(System.Windows.Window window, WindowPosition position, nint owner_handle,
        WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        Rect manual_position = default);

    /// <summary>
    /// Position a dialog window
    /// </summary>
    /// <param name="form">The form to position</param>
    /// <param name="position">The remembered window position</param>
    /// <param name="owner_handle">The connector window handle</param>
    /// <param name="startup_location">Default startup location is set when there isn't a position history for this window</param>
    void PositionDialog(Form form, ISetting position, nint owner_handle,
        WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        Rectangle manual_position = default);

    /// <summary>
    /// WPF counterpart of the ISetting form overload; same defaults apply when the setting holds no
    /// position yet.
    /// </summary>
    void PositionDialog(System.Windows.Window window, ISetting position, nint owner_handle,
        WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        Rect manual_position = default);

    /// <param name="owner_handle">ScanningWindowHandle or PriraTor platform window handle</param>
    /// <param name="pre_show_event">Returns false to cancel show</param>
    /// <returns>Show result</returns>
    DialogResult ShowDialog(Form form, nint? owner_handle = null,
                            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
                            Rectangle manual_position = default,
                            Func<bool>? pre_show_event = null,
                            Func<bool>? post_show_event = null);

    /// <param name="owner_handle">ScanningWindowHandle or PriraTor platform window handle</param>
    /// <param name="pre_show_event">Returns false to cancel show</param>
    /// <returns>Show result</returns>
    bool? ShowDialog(Window window, nint? owner_handle = null,
                      WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
                      Rect manual_position = default,
                      Func<bool>? pre_show_event = null,
                      Func<bool>? post_show_event = null);

    /// <param name="position">Position previously recorded with GetDialogPosition</param>
    /// <param name="owner_handle">ScanningWindowHandle or PriraTor platform window handle</param>
    /// <param name="pre_show_event">Returns false to cancel show</param>
    /// <returns>Show result</returns>
    DialogResult ShowDialog(Form form, WindowPosition position, nint? owner_handle = null,
                            WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
                            Rectangle manual_position = default,
                            Func<bool>? pre_show_event = null,
                            Func<bool>? post_show_event = null);

    /// <param name="position">Position previously recorded with GetDialogPosition</param>
    /// <param name="owner_handle">ScanningWindowHandle or PriraTor platform window handle</param>
    /// <param name="pre_show_event">Returns false to cancel show</param>
    /// <returns>Show result</returns>
    bool? ShowDialog(Window window, WindowPosition position, nint? owner_handle = null,
                     WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
                     Rect manual_position = default,
                     Func<bool>? pre_show_event = null,
                     Func<bool>? post_show_event = null);

    /// <param name="position">Position setting containing the position retrieved from GetDialogPosition</param>
    /// <param name="owner_handle">ScanningWindowHandle or PriraTor platform window handle</param>
    /// <param name="pre_show_event">Returns false to cancel show</param>
    /// <returns>Show result</returns>
    DialogResult ShowDialog(Form form, ISetting position, nint? owner_handle = null,
                            WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
                            Rectangle manual_position = default,
                            Func<bool>? pre_show_event = null,
                            Func<bool>? post_show_event = null);

    /// <param name="position">Position setting containing the position retrieved from GetDialogPosition</param>
    /// <param name="owner_handle">ScanningWindowHandle or PriraTor platform window handle</param>
    /// <param name="pre_show_event">Returns false to cancel show</param>
    /// <returns>Show result</returns>
    bool? ShowDialog(Window window, ISetting position, nint? owner_handle = null,
                     WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
                     Rect manual_position = default,
                     Func<bool>? pre_show_event = null,
                     Func<bool>? post_show_event = null);

    /// <summary>
    /// Captures the form's current placement so it can be saved and passed back to ShowDialog next
    /// session.
    /// </summary>
    WindowPosition GetDialogPosition(Form form);

    /// <summary>
    /// WPF counterpart of the form overload; the result feeds the WindowPosition overloads of
    /// ShowDialog.
    /// </summary>
    WindowPosition GetDialogPosition(Window window);
}

/// <summary>
/// Common surface over WinForms and WPF dialogs so positioning and showing code can treat both
/// alike.
/// </summary>
internal interface IDialog
{
    /// <summary>
    /// Window position
    /// </summary>
    Rect WindowRect { get; set; }

    /// <summary>
    /// Window state: Normal, Maximised, Minimised
    /// </summary>
    WindowState WindowState { get; set; }

    /// <summary>
    /// Window start location
    /// </summary>
    WindowStartupLocation StartupLocation { get; set; }

    /// <summary>
    /// When false, a restored size is not applied and only the position is used.
    /// </summary>
    bool AllowResize { get; }

    /// <summary>
    /// Returns object because WinForms yields a DialogResult and WPF a nullable bool.
    /// </summary>
    object ShowDialog(nint owner_handle);

    /// <summary>
    /// Gives a WinForms owner handle for dialogs parented to this one, whichever UI toolkit it
    /// uses.
    /// </summary>
    IWin32Window AsWin32Window();

    /// <summary>
    /// Window.Loaded event delegate
    /// </summary>
    Action? LoadCallback { get; set; }

    /// <summary>
    /// Window.Closing event delegate
    /// </summary>
    Action? CloseCallback { get; set; }
}
