using PriraTor.Connectors.Sdk.Client;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// Places and shows WinForms forms and WPF windows as modal dialogs, optionally restoring a
    /// saved position.
    /// </summary>
    public interface IWindowManager
    {
        /// <summary>
        /// Position the form using the given confguration
        /// </summary>
        void PositionDialog(Form form, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new Rectangle());

        /// <summary>
        /// Position the window using the given confguration
        /// </summary>
        void PositionDialog(Window window, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new Rect());

        /// <summary>
        /// Same as the WindowPosition overload, but the position is read from a stored setting.
        /// </summary>
        void PositionDialog(Form form, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new Rectangle());

        void PositionDialog(Window window, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new Rect());

        /// <summary>
        /// The pre_show_event and post_show_event callbacks run around the modal show.
        /// </summary>
        DialogResult ShowDialog(Form form, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new Rectangle(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        /// <summary>
        /// Show a window as a modal dialog
        /// </summary>
        bool? ShowDialog(Window window, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new Rect(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        /// <summary>
        /// Show a form as a modal dialog
        /// </summary>
        DialogResult ShowDialog(Form form, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new Rectangle(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        /// <summary>
        /// Show a window as a modal dialog
        /// </summary>
        bool? ShowDialog(Window window, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new Rect(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        DialogResult ShowDialog(Form form, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new Rectangle(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        bool? ShowDialog(Window window, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new Rect(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        /// <summary>
        /// Returns details of the last known position of an open dialog
        /// </summary>
        WindowPosition GetDialogPosition(Form form);

        /// <summary>
        /// Returns details of the last known position of an open dialog
        /// </summary>
        WindowPosition GetDialogPosition(Window window);
    }
}
