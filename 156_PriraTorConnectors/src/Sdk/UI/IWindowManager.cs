using PriraTor.Connectors.Sdk.Client;
using System;
using System.Drawing;
using WinForms=System.Windows.Forms;
using Wpf=System.Windows;

namespace PriraTor.Connectors.Sdk.UI;

public interface IWindowManager
{
    /// <summary>
    /// Positions the specified form on screen
    /// </summary>
    /// <param name="form">The form to position</param>
    /// <param name="position">Identifies the window position settings</param>
    /// <param name="owner_handle">Indicates the handle of the window that is the parent to the form</param>
    /// <param name="startup_location">Indicates the window startup location if position is invalid</param>
    /// <param name="manual_position">This rectangle parameter identifies the required window position</param>
    public void PositionDialog (WinForms.Form form, WindowPosition position, nint owner_handle,
        WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default(Rectangle));

    /// <summary>
    /// Positions the specified window on screen
    /// </summary>
    /// <param name="window">The window to position</param>
    /// <param name="position">Identifies the window position settings</param>
    /// <param name="owner_handle">Indicates the handle of the window that is the parent to the form</param>
    /// <param name="startup_location">Indicates the window startup location if position is invalid</param>
    /// <param name="manual_position">This rectangle parameter identifies the required window position</param>
    public void PositionDialog (Wpf.Window window, WindowPosition position, nint owner_handle,
        WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Wpf.Rect manual_position = new ());

    /// <summary>
    /// Positions the specified window on screen
    /// </summary>
    /// <param name="form">The form to position</param>
    /// <param name="position">The settings containing the required window positions</param>
    /// <param name="owner_handle">Indicates the handle of the window that is the parent to the form</param>
    /// <param name="startup_location">Indicates the window startup location if position is invalid</param>
    /// <param name="manual_position">This rectangle parameter identifies the required window position</param>
    /// <exception cref="System.ComponentModel.LicenseNotFoundException"></exception>
    /// <exception cref="InvalidOperationException"></exception>
    /// <exception cref="ArgumentException"></exception>
    public void PositionDialog (WinForms.Form form, ISetting position, nint owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default(Rectangle));

    /// <summary>
    /// Positions the specified window on screen
    /// </summary>
    /// <param name="window">The window to position</param>
    /// <param name="position">The settings containing the required window positions</param>
    /// <param name="owner_handle">Indicates the handle of the window that is the parent to the form</param>
    /// <param name="startup_location">Indicates the window startup location if position is invalid</param>
    /// <param name="manual_position">This rectangle parameter identifies the required window position</param>
    /// <exception cref="System.ComponentModel.LicenseNotFoundException"></exception>
    /// <exception cref="InvalidOperationException"></exception>
    /// <exception cref="ArgumentException"></exception>

    public void PositionDialog (Wpf.Window window, ISetting position, nint owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Wpf.Rect manual_position = new ());

    /// <summary>
    /// Displays a dialog centred on its owner window.
    /// </summary>
    /// <param name="form">The form to display</param>
    /// <param name="owner_handle">The handle to the window to act as the parent</param>
    /// <param name="startup_location">Indicates where to position the dialog</param>
    /// <param name="manual_position">Specify when the startup location is WindowStartupLocation.Manual</param>
    /// <param name="pre_show_event">Called immediately before forms ShowDialog</param>
    /// <param name="post_show_event">Called directly after Form Load is handled</param>
    /// <returns>System.Windows.Forms.DialogResult</returns>
    public WinForms.DialogResult ShowDialog (WinForms.Form form, nint? owner_handle = null,
        WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new (),
        Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

    /// <summary>
    /// Displays a WPF window and ensures modality is enforced for the supplied owner form or window
    /// </summary>
    /// <param name="window">The window to display</param>
    /// <param name="owner_handle">The handle to the window to act as the parent</param>
    /// <param name="startup_location">Indicates where to position the dialog</param>
    /// <param name="manual_position">Specify when the startup location is WindowStartupLocation.Manual</param>
    /// <param name="pre_show_event">Called immediately before window ShowDialog</param>
    /// <param name="post_show_event">Called after Window.Loaded event and after SourceInitialized event</param>
    public bool? ShowDialog (Wpf.Window window, nint? owner_handle = null,
        WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Wpf.Rect manual_position = new (),
        Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

    /// <summary>
    /// Displays a dialog centred on its owner window.
    /// </summary>
    /// <param name="form">The form to display</param>
    /// <param name="position">Identifies the window position settings</param>
    /// <param name="owner_handle">The handle to the window to act as the parent</param>
    /// <param name="fallback_startup_location">Indicates the window startup location if position is invalid</param>
    /// <param name="manual_position">Specify when the startup location is WindowStartupLocation.Manual</param>
    /// <param name="pre_show_event">Called immediately before forms ShowDialog</param>
    /// <param name="post_show_event">Called directly after Form Load is handled</param>
    public WinForms.DialogResult ShowDialog (WinForms.Form form, WindowPosition position, nint? owner_handle = null,
        WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new (),
        Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

    /// <summary>
    /// Displays a dialog centred on its owner window.
    /// </summary>
    /// <param name="window">The window to display</param>
    /// <param name="position">Identifies the window position settings</param>
    /// <param name="owner_handle">The handle to the window to act as the parent</param>
    /// <param name="fallback_startup_location">Indicates the window startup location if position is invalid</param>
    /// <param name="manual_position">Specify when the startup location is WindowStartupLocation.Manual</param>
    /// <param name="pre_show_event">Called immediately before window ShowDialog</param>
    /// <param name="post_show_event">Called after Window.Loaded event and after SourceInitialized event</param>
    public bool? ShowDialog (Wpf.Window window, WindowPosition position, nint? owner_handle = null,
           WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Wpf.Rect manual_position = new (),
           Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

    /// <summary>
    /// Displays a dialog with a position determined by the supplied settings
    /// </summary>
    /// <param name="form">The form to display</param>
    /// <param name="position">The settings containing the required window position settings</param>
    /// <param name="owner_handle">The handle to the window to act as the parent</param>
    /// <param name="fallback_startup_location">Indicates the window startup location if position is invalid</param>
    /// <param name="manual_position">Specify when the startup location is WindowStartupLocation.Manual</param>
    /// <param name="pre_show_event">Called immediately before forms ShowDialog</param>
    /// <param name="post_show_event">Called directly after Form Load is handled</param>
    public WinForms.DialogResult ShowDialog (WinForms.Form form, ISetting position, nint? owner_handle = null,
        WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new (),
        Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

    /// <summary>
    /// Displays a dialog with a position determined by the supplied settings
    /// </summary>
    /// <param name="window">The window to display</param>
    /// <param name="position">The settings containing the required window position settings</param>
    /// <param name="owner_handle">The handle to the window to act as the parent</param>
    /// <param name="fallback_startup_location">Indicates the window startup location if position is invalid</param>
    /// <param name="manual_position">Specify when the startup location is WindowStartupLocation.Manual</param>
    /// <param name="pre_show_event">Called immediately before window ShowDialog</param>
    /// <param name="post_show_event">Called after Window.Loaded event and after SourceInitialized event</param>
    public bool? ShowDialog (Wpf.Window window, ISetting position, nint? owner_handle = null,
        WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Wpf.Rect manual_position = new (),
        Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

    /// <summary>
    /// Returns the position of the specified Form on screen
    /// </summary>
    WindowPosition GetDialogPosition (WinForms.Form form);

    /// <summary>
    /// Returns the position of the specified window on screen
    /// </summary>
    WindowPosition GetDialogPosition (Wpf.Window window);
}
