/*
 * Positions and shows dialogs for both UI frameworks: each operation has a Windows Forms overload
 * taking a System.Drawing.Rectangle and a WPF overload taking a System.Windows.Rect. The position
 * comes from a WindowPosition object, from an ISetting, or only from the startup location, and
 * manual_position supplies the rectangle used with a manual startup location. GetDialogPosition
 * returns the WindowPosition type that the position-taking overloads accept, so a dialog's place
 * can be read and later reused.
 */
using System.Windows;
using PriraTor.Connectors.Sdk.Client;
using WForms = System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// API to manage UI forms
/// </summary>
public interface IWindowManager
{
    #region Manage window position

    // manually position dialog (startup location is set to WindowStartupLocation.Manual)
    void PositionDialog(WForms.Form form, WindowPosition position, nint owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        System.Drawing.Rectangle manual_position = default);

    /// <summary>
    /// WPF version of the Form overload above.
    /// </summary>
    void PositionDialog(Window window, WindowPosition position, nint owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        System.Windows.Rect manual_position = default);

    /// <summary>
    /// Same as the WindowPosition overload, but the position is read from an ISetting.
    /// </summary>
    void PositionDialog(WForms.Form form, ISetting position, nint owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        System.Drawing.Rectangle manual_position = default);

    /// <summary>
    /// WPF version taking its position from an ISetting.
    /// </summary>
    void PositionDialog(Window window, ISetting position, nint owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        System.Windows.Rect manual_position = default);



    // Win32 calculate startup position and show
    /// <summary>
    /// open is owner is specified
    /// </summary>
    WForms.DialogResult ShowDialog(WForms.Form form, nint? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        System.Drawing.Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

    /// <summary>
    /// WPF version; it returns the window's nullable bool result instead of a DialogResult, with
    /// the same optional pre_show_event and post_show_event hooks.
    /// </summary>
    bool? ShowDialog(Window window, nint? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        System.Windows.Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

    /// <summary>
    /// start up location can be overridden by setting.. and you can set the owner!
    /// </summary>
    System.Windows.Forms.DialogResult ShowDialog(WForms.Form form, WindowPosition position, nint? owner_handle = null,
        WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default,
        Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

    /// <summary>
    /// WPF version; fallback_startup_location is the location used when the given position doesn't
    /// override it.
    /// </summary>
    bool? ShowDialog(Window window, WindowPosition position, nint? owner_handle = null,
        WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, System.Windows.Rect manual_position = default, 
        Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

    /// <summary>
    /// Forms version reading the position from an ISetting.
    /// </summary>
    WForms.DialogResult ShowDialog(WForms.Form form, ISetting position, nint? owner_handle = null,
        WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default,
        Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

    /// <summary>
    /// WPF version reading the position from an ISetting.
    /// </summary>
    bool? ShowDialog(Window window, ISetting position, nint? owner_handle = null,
        WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, System.Windows.Rect manual_position = default,
        Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

    #endregion

    #region Get dialog position object from window or form

    /// <summary>
    /// Reads a form's current position into a WindowPosition that can be passed back to the
    /// overloads above.
    /// </summary>
    WindowPosition GetDialogPosition(WForms.Form form);

    /// <summary>
    /// WPF version.
    /// </summary>
    WindowPosition GetDialogPosition(Window window);

    #endregion
}
