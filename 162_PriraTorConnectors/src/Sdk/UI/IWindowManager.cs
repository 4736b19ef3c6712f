/*
 * Places and shows modal dialogs for both WinForms forms and WPF windows, with a matching pair of
 * overloads for each operation. A position can be given as a WindowPosition or as an ISetting.
 * GetDialogPosition yields a WindowPosition, the same type the positioning overloads accept, so a
 * dialog's placement can be read back and passed in again on a later call.
 */
using System;
using System.Windows;
using System.Windows.Forms;

using PriraTor.Connectors.Sdk.Client;

using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Rectangle = System.Drawing.Rectangle;
using Form = System.Windows.Forms.Form;
using FormStartPosition = System.Windows.Forms.FormStartPosition;
using Keys = System.Windows.Input.Key;

namespace PriraTor.Connectors.Sdk.UI
{
    public interface IWindowManager
    {
        /// <summary>
        /// Every PositionDialog overload takes the position plus a startup location, which defaults
        /// to CenterOwner, and a manual rectangle that is a System.Drawing Rectangle for forms and
        /// a WPF Rect for windows.
        /// </summary>
        void PositionDialog(Form form, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default);

        void PositionDialog(Window window, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

        void PositionDialog(Form form, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default);

        void PositionDialog(Window window, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

        /// <summary>
        /// ShowDialog returns each framework's own result type: DialogResult for forms and nullable
        /// bool for WPF windows. The two Func&lt;bool&gt; hooks are optional and default to null.
        /// </summary>
        DialogResult ShowDialog(Form form, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        bool? ShowDialog(Window window, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        /// <summary>
        /// In the overloads that also take a position, the startup location parameter is named
        /// fallback_startup_location.
        /// </summary>
        DialogResult ShowDialog(Form form, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        bool? ShowDialog(Window window, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        DialogResult ShowDialog(Form form, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        bool? ShowDialog(Window window, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        WindowPosition GetDialogPosition(Form form);

        WindowPosition GetDialogPosition(Window window);
    }

    /// <summary>
    /// Inside this namespace, these names resolve to these enums rather than to the System.Windows
    /// types of the same name imported above.
    /// </summary>
    public enum WindowStartupLocation
    {
        Manual,
        CenterOwner,
        CenterScreen,
        StaggeredParent,
    }

    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized,
    }
}
