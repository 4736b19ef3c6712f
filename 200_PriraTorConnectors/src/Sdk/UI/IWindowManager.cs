/*
 * Declares the window state and startup-location enums, and a contract for positioning and showing
 * both WinForms Forms and WPF Windows. Each operation has a Form overload and a Window overload,
 * and the position comes as a WindowPosition, an ISetting, or nothing. GetDialogPosition returns
 * the same WindowPosition type that the position-taking overloads accept.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PriraTor.Connectors.Sdk.Client;
using Form = System.Windows.Forms.Form;
using Rectangle = System.Drawing.Rectangle;
using Window = System.Windows.Window;
using Rect = System.Windows.Rect;

namespace PriraTor.Connectors.Sdk.UI
{
    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized
    }

    public enum WindowStartupLocation
    {
        Manual,

        CenterOwner,

        CenterScreen,

        StaggeredParent
    }

    public interface IWindowManager
    {
        /// <summary>
        /// The startup location defaults to CenterOwner, and manual_position defaults to an empty
        /// rectangle.
        /// </summary>
        void PositionDialog(Form form, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new());
        void PositionDialog(Window window, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new());
        void PositionDialog(Form form, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new());
        void PositionDialog(Window window, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new());

        /// <summary>
        /// The Form overload returns DialogResult and the Window overload returns bool?, matching
        /// the return types of each framework's own ShowDialog; pre_show_event and post_show_event
        /// are optional Func&lt;bool&gt; callbacks that default to null.
        /// </summary>
        DialogResult ShowDialog(Form form, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
        bool? ShowDialog(Window window, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        /// <summary>
        /// show dialog and use WindowPosition for position/size/state
        /// </summary>
        DialogResult ShowDialog(Form form, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
        /// <summary>
        /// show dialog and use WindowPosition for position/size/state
        /// </summary>
        bool? ShowDialog(Window window, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
        
        /// <summary>
        /// Same as the WindowPosition overloads, but the position comes from an ISetting, and
        /// fallback_startup_location names the location used as the fallback.
        /// </summary>
        DialogResult ShowDialog(Form form, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
        bool? ShowDialog(Window window, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        /// <summary>
        /// Returns a WindowPosition, the type the position-taking PositionDialog and ShowDialog
        /// overloads accept.
        /// </summary>
        WindowPosition GetDialogPosition(Form form);
        WindowPosition GetDialogPosition(Window window);

    }
}
