using System.Drawing;
using System.Windows;
using PriraTor.Connectors.Sdk.Client;
using Form = System.Windows.Forms.Form;
using DialogResult = System.Windows.Forms.DialogResult;
using PriraTor.Connectors.Sdk.Core;
using Rectangle = System.Drawing.Rectangle;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
///     Defines the methods for managing the windows for the system
/// </summary>
/// <remarks>
///     Warning: When referencing System.Windows.Forms.Form, when using the ShowInTaskbar feature on show the system
///     will be unable to resize the forms past their initial window size without the same resize being repeated on
///     every redraw, I believe this is to do with the system needing to recalculate the size of the window to take into account
///     the taskbar's new location or existence.
/// </remarks>
public interface IWindowManager
{
    /// <summary>
    ///     Sets the position of a System.Windows.Forms.Form
    /// </summary>
    /// <param name="form">The form</param>
    /// <param name="position">The position</param>
    /// <param name="owner_handle">The owner handle</param>
    /// <param name="startup_location">The startup location</param>
    /// <param name="manual_position">The manual rectangle position. Only applicable for manual startup location.</param>
    void PositionDialog(
        Form form, WindowPosition position, nint owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        Rectangle manual_position = default);

    /// <summary>
    ///     Sets the position of a System.Windows.Window
    /// </summary>
    /// <param name="window">The window</param>
    /// <param name="position">The position</param>
    /// <param name="owner_handle">The owner handle</param>
    /// <param name="startup_location">The startup location</param>
    /// <param name="manual_position">The manual rectangle position. Only applicable for manual startup location.</param>
    void PositionDialog(
        Window window, WindowPosition position, nint owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        Rect manual_position = default);

    /// <summary>
    /// Overload that takes the position from an ISetting instead of a WindowPosition. The Forms
    /// overloads take a System.Drawing.Rectangle with integer pixel coordinates. The WPF overloads
    /// take a System.Windows.Rect with double coordinates, because WPF places windows in
    /// device-independent units and Windows Forms uses actual pixels. The two rectangle types
    /// cannot be swapped without converting for the screen's scaling. The manual position is used
    /// only when the startup location is Manual. Its default is an empty rectangle at the origin,
    /// so passing Manual without a real rectangle gives that empty rectangle. The default location
    /// is CenterOwner, which needs an owner handle to centre on. Per the interface remarks, a form
    /// shown in the taskbar may not resize past its first size.
    /// </summary>
    void PositionDialog(
        Form form, ISetting position, nint owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        Rectangle manual_position = default);

    /// <summary>
    /// WPF Window counterpart of the Form overload that takes an ISetting. Any manual position here
    /// is a Rect in WPF device-independent units, not the pixel Rectangle used for forms. Values
    /// read back with GetDialogPosition from a Form or from a Window therefore stay in their own
    /// units, and only the matching overload should receive them. The manual rectangle counts only
    /// when the startup location is Manual, and CenterOwner is again the default. A minimized
    /// window reports a position that differs from its restored position, as the WindowState
    /// remarks warn. Restoring from such a stored value needs care.
    /// </summary>
    void PositionDialog(
        Window window, ISetting position, nint owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        Rect manual_position = default);

    /// <summary>
    /// Shows and positions a dialog box
    /// </summary>
    /// <param name="form">The form to show (<see cref="System.Windows.Forms.Form" />)</param>
    /// <param name="owner_handle">The owner's window handle, if any</param>
    /// <param name="startup_location">The location to position the dialog</param>
    /// <param name="manual_position">The position if <paramref name="startup_location" /> is <see cref="WindowStartupLocation.Manual" /></param>
    /// <param name="pre_show_event">An optional method to call prior to showing the dialog (and after positioning)</param>
    /// <param name="post_show_event">An optional method to call after showing the dialog</param>
    /// <returns>The <see cref="System.Windows.Forms.DialogResult" /> result of the dialog</returns>
    DialogResult ShowDialog(Form form, nint? owner_handle = default, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
        Rectangle manual_position = default, Func<bool>? pre_show_event = default, Func<bool>? post_show_event = default);

    /// <summary>
    /// Shows and positions a dialog box
    /// </summary>
    /// <param name="window">The window to show (<see cref="System.Windows.Window" />)</param>
    /// <param name="owner_handle">The owner's window handle, if any</param>
    /// <param name="startup_location">The location to position the dialog</param>
    /// <param name="manual_position">The position if <paramref name="startup_location" /> is <see cref="WindowStartupLocation.Manual" /></param>
    /// <param name="pre_show_event">An optional method to call prior to showing the dialog (and after positioning)</param>
    /// <param name="post_show_event">An optional method to call after showing the dialog</param>
    /// <returns>The <see cref="System.Windows.Forms.DialogResult" /> result of the dialog</returns>
    bool? ShowDialog(Window window, nint? owner_handle = default, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default
        , Func<bool>? pre_show_event = default, Func<bool>? post_show_event = default);

    /// <summary>
    /// Shows and positions a dialog box
    /// </summary>
    /// <param name="form">The form to show (<see cref="System.Windows.Forms.Form" />)</param>
    /// <param name="position">The optional position to show the dialog</param>
    /// <param name="owner_handle">The owner's window handle, if any</param>
    /// <param name="fallback_startup_location">The fallback setting to use if the position is not available</param>
    /// <param name="manual_position">The position if <paramref name="fallback_startup_location" /> is <see cref="WindowStartupLocation.Manual" /></param>
    /// <param name="pre_show_event">An optional method to call prior to showing the dialog (and after positioning)</param>
    /// <param name="post_show_event">An optional method to call after showing the dialog</param>
    /// <returns>The <see cref="System.Windows.Forms.DialogResult" /> result of the dialog</returns>
    DialogResult ShowDialog(Form form, WindowPosition position, nint? owner_handle = default, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
        Rectangle manual_position = default, Func<bool>? pre_show_event = default, Func<bool>? post_show_event = default);

    /// <summary>
    /// Shows and positions a dialog box
    /// </summary>
    /// <param name="window">The window to show (<see cref="System.Windows.Window" />)</param>
    /// <param name="position">The optional position to show the dialog</param>
    /// <param name="owner_handle">The owner's window handle, if any</param>
    /// <param name="fallback_startup_location">The fallback setting to use if the position is not available</param>
    /// <param name="manual_position">The position if <paramref name="fallback_startup_location" /> is <see cref="WindowStartupLocation.Manual" /></param>
    /// <param name="pre_show_event">An optional method to call prior to showing the dialog (and after positioning)</param>
    /// <param name="post_show_event">An optional method to call after showing the dialog</param>
    /// <returns>The <see cref="System.Windows.Forms.DialogResult" /> result of the dialog</returns>
    bool? ShowDialog(Window window, WindowPosition position, nint? owner_handle = default, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
        Rect manual_position = default, Func<bool>? pre_show_event = default, Func<bool>? post_show_event = default);

    /// <summary>
    /// Shows and positions a dialog box
    /// </summary>
    /// <param name="form">The form to show (<see cref="System.Windows.Forms.Form" />)</param>
    /// <param name="position">The optional position to show the dialog</param>
    /// <param name="owner_handle">The owner's window handle, if any</param>
    /// <param name="fallback_startup_location">The fallback setting to use if the position is not available</param>
    /// <param name="manual_position">The position if <paramref name="fallback_startup_location" /> is <see cref="WindowStartupLocation.Manual" /></param>
    /// <param name="pre_show_event">An optional method to call prior to showing the dialog (and after positioning)</param>
    /// <param name="post_show_event">An optional method to call after showing the dialog</param>
    /// <returns>The <see cref="System.Windows.Forms.DialogResult" /> result of the dialog</returns>
    DialogResult ShowDialog(Form form, ISetting position, nint? owner_handle = default, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
        Rectangle manual_position = default, Func<bool>? pre_show_event = default, Func<bool>? post_show_event = default);

    /// <summary>
    /// Shows and positions a dialog box
    /// </summary>
    /// <param name="window">The window to show (<see cref="System.Windows.Window" />)</param>
    /// <param name="position">The optional position to show the dialog</param>
    /// <param name="owner_handle">The owner's window handle, if any</param>
    /// <param name="fallback_startup_location">The fallback setting to use if the position is not available</param>
    /// <param name="manual_position">The position if <paramref name="fallback_startup_location" /> is <see cref="WindowStartupLocation.Manual" /></param>
    /// <param name="pre_show_event">An optional method to call prior to showing the dialog (and after positioning)</param>
    /// <param name="post_show_event">An optional method to call after showing the dialog</param>
    /// <returns>The <see cref="System.Windows.Forms.DialogResult" /> result of the dialog</returns>
    bool? ShowDialog(Window window, ISetting position, nint? owner_handle = default, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
        Rect manual_position = default, Func<bool>? pre_show_event = default, Func<bool>? post_show_event = default);

    /// <summary>
    /// Creates a <see cref="WindowPosition" /> description of the form
    /// </summary>
    /// <param name="form">The form to describe</param>
    /// <returns>A position description</returns>
    WindowPosition GetDialogPosition(Form form);

    /// <summary>
    /// Creates a <see cref="WindowPosition" /> description of the form
    /// </summary>
    /// <param name="window">The window to describe</param>
    /// <returns>A position description</returns>
    WindowPosition GetDialogPosition(Window window);
}
