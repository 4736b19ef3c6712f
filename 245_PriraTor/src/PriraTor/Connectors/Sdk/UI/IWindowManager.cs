using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    // Positions and shows dialogs, and reads back their window positions
    public interface IWindowManager
    {
        // set the dialogs position to the settings provided
        void PositionDialog(Form form, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default);
        // set the dialogs position to the settings provided
        void PositionDialog(Window window, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);
        // set the dialogs position to the settings provided
        void PositionDialog(Form form, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default);
        // set the dialogs position to the settings provided
        void PositionDialog(Window window, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

        // show the dialog using the default settings
        DialogResult ShowDialog(Form form, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
        // show the dialog using the default settings
        bool? ShowDialog(Window window, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
        // show the dialog using provided settings
        DialogResult ShowDialog(Form form, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
        // show the dialog using provided settings
        bool? ShowDialog(Window window, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
        // show the dialog using provided settings
        DialogResult ShowDialog(Form form, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
        // show the dialog using provided settings
        bool? ShowDialog(Window window, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        // Convert the windows position into a settings object
        WindowPosition GetDialogPosition(Form form);
        // Convert the windows position into a settings object
        WindowPosition GetDialogPosition(Window window);
    }
}
