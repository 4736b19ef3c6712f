using System;
using System.Windows;
using PriraTor.Connectors.Sdk.Client;
using Forms = System.Windows.Forms;
using Drawing = System.Drawing;


namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// Handles standard load/save of promptform positions.
    /// </summary>
    public interface IWindowManager
    {
        /// <summary>
        /// Positions the dialog.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="position">The position.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="startup_location">The startup location.</param>
        /// <param name="manual_position">The manual position.</param>
        void PositionDialog(
            Forms.Form form,
            WindowPosition position,
            IntPtr owner_handle,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
            Drawing.Rectangle manual_position = new Drawing.Rectangle());


        /// <summary>
        /// Sets the WPF dialog to the saved window position. 
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="position">The position.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="startup_location">The startup location.</param>
        /// <param name="manual_position">The manual position.</param>
        void PositionDialog(
            Window window,
            WindowPosition position,
            IntPtr owner_handle,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
            Rect manual_position = new Rect());


        /// <summary>
        /// Positions the dialog.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="position">The position.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="startup_location">The startup location.</param>
        /// <param name="manual_position">The manual position.</param>
        void PositionDialog(
            Forms.Form form,
            ISetting position,
            IntPtr owner_handle,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
            Drawing.Rectangle manual_position = new Drawing.Rectangle());


        /// <summary>
        /// Sets the WPF dialog to the saved window position. 
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="position">The position.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="startup_location">The startup location.</param>
        /// <param name="manual_position">The manual position.</param>
        void PositionDialog(
            Window window,
            ISetting position,
            IntPtr owner_handle,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
            Rect manual_position = new Rect());


        /// <summary>
        /// Displays the form as a modal dialog.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="startup_location">The startup location.</param>
        /// <param name="manual_position">The manual position.</param>
        /// <param name="pre_show_event">The pre show event.</param>
        /// <param name="post_show_event">The post show event.</param>
        Forms.DialogResult ShowDialog(
            Forms.Form form,
            IntPtr? owner_handle = null,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
            Drawing.Rectangle manual_position = new Drawing.Rectangle(),
            Func<bool> pre_show_event = null,
            Func<bool> post_show_event = null);


        /// <summary>
        /// Displays the window as a modal dialog by going through the window's load
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="startup_location">The startup location.</param>
        /// <param name="manual_position">The manual position.</param>
        /// <param name="pre_show_event">The pre show event.</param>
        /// <param name="post_show_event">The post show event.</param>
        bool? ShowDialog(
            Window window,
            IntPtr? owner_handle = null,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
            Rect manual_position = new Rect(),
            Func<bool> pre_show_event = null,
            Func<bool> post_show_event = null);


        /// <summary>
        /// Displays the form as a modal dialog then, if an action is provided, 
        /// calls the action if the dialog result was some form of OK. 
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="position">The position.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="fallback_startup_location">The fallback startup location.</param>
        /// <param name="manual_position">The manual position.</param>
        /// <param name="pre_show_event">The pre show event.</param>
        /// <param name="post_show_event">The post show event.</param>
        Forms.DialogResult ShowDialog(
            Forms.Form form,
            WindowPosition position,
            IntPtr? owner_handle = null,
            WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
            Drawing.Rectangle manual_position = new Drawing.Rectangle(),
            Func<bool> pre_show_event = null,
            Func<bool> post_show_event = null);


        /// <summary>
        /// Displays the window as a modal dialog then, if an action is provided,
        /// calls the action if the dialog result was some form of OK.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="position">The position.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="fallback_startup_location">The fallback startup location.</param>
        /// <param name="manual_position">The manual position.</param>
        /// <param name="pre_show_event">The pre show event.</param>
        /// <param name="post_show_event">The post show event.</param>
        bool? ShowDialog(
            Window window,
            WindowPosition position,
            IntPtr? owner_handle = null,
            WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
            Rect manual_position = new Rect(),
            Func<bool> pre_show_event = null,
            Func<bool> post_show_event = null);


        /// <summary>
        /// Displays the form as a modal dialog, calls the passed-in on_ok action then, if an action is provided, 
        /// calls the post_show_event.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="position">The position.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="fallback_startup_location">The fallback startup location.</param>
        /// <param name="manual_position">The manual position.</param>
        /// <param name="pre_show_event">The pre show event.</param>
        /// <param name="post_show_event">The post show event.</param>
        Forms.DialogResult ShowDialog(
            Forms.Form form,
            ISetting position,
            IntPtr? owner_handle = null,
            WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
            Drawing.Rectangle manual_position = new Drawing.Rectangle(),
            Func<bool> pre_show_event = null,
            Func<bool> post_show_event = null);


        /// <summary>
        /// Displays the window as a modal dialog, calls the passed-in on_ok action then, if an action is provided, 
        /// calls the post_show_event.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="position">The position.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="fallback_startup_location">The fallback startup location.</param>
        /// <param name="manual_position">The manual position.</param>
        /// <param name="pre_show_event">The pre show event.</param>
        /// <param name="post_show_event">The post show event.</param>
        bool? ShowDialog(
            Window window,
            ISetting position,
            IntPtr? owner_handle = null,
            WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
            Rect manual_position = new Rect(),
            Func<bool> pre_show_event = null,
            Func<bool> post_show_event = null);


        /// <summary>
        /// Reads the current placement of a Windows Forms dialog so it can be saved and restored
        /// later.
        /// </summary>
        WindowPosition GetDialogPosition(Forms.Form form);
        /// <summary>
        /// WPF counterpart that reads the current placement of a window.
        /// </summary>
        WindowPosition GetDialogPosition(Window window);
    }


    /// <summary>
    /// Positions a window.
    /// </summary>
    public enum WindowStartupLocation
    {
        /// <summary>
        /// The manual
        /// </summary>
        Manual = 0,

        /// <summary>
        /// The center owner
        /// </summary>
        CenterOwner = 1,

        /// <summary>
        /// The center screen
        /// </summary>
        CenterScreen = 2,

        /// <summary>
        /// The staggered parent
        /// </summary>
        StaggeredParent = 3
    }


    /// <summary>
    /// Sets the state of a window.
    /// </summary>
    public enum WindowState
    {
        /// <summary>
        /// The normal
        /// </summary>
        Normal = 0,

        /// <summary>
        /// The minimized
        /// </summary>
        Minimized = 1,

        /// <summary>
        /// The maximized
        /// </summary>
        Maximized = 2
    }
}
