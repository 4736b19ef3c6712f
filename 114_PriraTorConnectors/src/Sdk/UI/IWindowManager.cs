using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using System;
using System.Drawing;
using System.Windows;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// Provides positioning methods for optionally saved window positions
    /// </summary>
    public interface IWindowManager
    {
        /// <summary>
        /// Sets a form's position based on the <see cref="WindowPosition"/>.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="position">The <see cref="WindowPosition" />.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="manual_position">optional parameter.  used with <see cref="WindowStartupLocation.Manual"/> only</param>
        /// <param name="startup_location">The startup location.</param>
        void PositionDialog(System.Windows.Forms.Form form, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default);

        /// <summary>
        /// Sets a WPF window's position based on the <see cref="WindowPosition"/>.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="position">The <see cref="WindowPosition" />.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="manual_position">optional parameter.  used with <see cref="WindowStartupLocation.Manual"/> only</param>
        /// <param name="startup_location">The startup location.</param>
        void PositionDialog(System.Windows.Window window, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

        /// <summary>
        /// Sets a form's position based on the <see cref="ISetting"/> (containing a <see cref="WindowPosition"/> string).
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="position">The <see cref="ISetting" /> (containing a <see cref="WindowPosition"/> string).</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="manual_position">optional parameter.  used with <see cref="WindowStartupLocation.Manual"/> only</param>
        /// <param name="startup_location">The startup location.</param>
        void PositionDialog(System.Windows.Forms.Form form, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default);

        /// <summary>
        /// Sets a WPF window's position based on the <see cref="ISetting"/> (containing a <see cref="WindowPosition"/> string).
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="position">The <see cref="ISetting" /> (containing a <see cref="WindowPosition"/> string).</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <param name="manual_position">optional parameter.  used with <see cref="WindowStartupLocation.Manual"/> only</param>
        /// <param name="startup_location">The startup location.</param>
        void PositionDialog(System.Windows.Window window, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

        /// <summary>
        /// Shows a dialog based on provided parameters
        /// </summary>
        /// <param name="form">A windows forms compatable dialog</param>
        /// <param name="owner_handle">The handle of the owner window</param>
        /// <param name="startup_location">How the positioning should occur.</param>
        /// <param name="manual_position">the coordinates if chosen as a startup location</param>
        /// <param name="pre_show_event">Occurs before the form is shown.  Returning false cancels showing the form.</param>
        /// <param name="post_show_event">Occurs immediately after the form is shown.</param>
        /// <returns><see cref="System.Windows.Forms.DialogResult"/> - returned from the form being shown.</returns>
        System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form form, IntPtr? owner_handle = null,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, 
            Rectangle manual_position = default, 
            System.Func<bool> pre_show_event = null, System.Func<bool> post_show_event = null);

        /// <summary>
        /// WPF counterpart of the Forms ShowDialog overload above; it returns the window's nullable
        /// dialog result.
        /// </summary>
        bool? ShowDialog(Window window, IntPtr? owner_handle = null,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, 
            Rect manual_position = default, 
            System.Func<bool> pre_show_event = null, System.Func<bool> post_show_event = null);

        /// <summary>
        /// Shows the form at a saved WindowPosition; fallback_startup_location applies when no
        /// saved position is used.
        /// </summary>
        System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form form, 
            WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, 
            Rectangle manual_position = default, 
            System.Func<bool> pre_show_event = null, System.Func<bool> post_show_event = null);

        /// <summary>
        /// WPF version of showing a window at a saved WindowPosition with a fallback location.
        /// </summary>
        bool? ShowDialog(Window window, WindowPosition position, 
            IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
            Rect manual_position = default, 
            System.Func<bool> pre_show_event = null, System.Func<bool> post_show_event = null);

        /// <summary>
        /// As above, but the position is read from a setting holding a WindowPosition string.
        /// </summary>
        System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form form, 
            ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, 
            Rectangle manual_position = default, 
            System.Func<bool> pre_show_event = null, System.Func<bool> post_show_event = null);

        /// <summary>
        /// WPF version that reads the position from a setting holding a WindowPosition string.
        /// </summary>
        bool? ShowDialog(Window window, ISetting position, 
            IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, 
            Rect manual_position = default, 
            System.Func<bool> pre_show_event = null, System.Func<bool> post_show_event = null);

        /// <summary>
        /// Captures the current position of a form so it can be saved and given back to ShowDialog
        /// or PositionDialog later.
        /// </summary>
        WindowPosition GetDialogPosition(System.Windows.Forms.Form form);
        /// <summary>
        /// Captures the current position of a WPF window for saving.
        /// </summary>
        WindowPosition GetDialogPosition(Window window);
    }

    /// <summary>
    /// Flags that indicate where to position the window.  Typically used when showing the window using <seealso cref="IWindowManager"/>.  
    /// Value is stored in <seealso cref="WindowPosition"/> string.
    /// </summary>
    public enum WindowStartupLocation
    {
        /// <summary>
        /// Manual uses the manual_position argument given to IWindowManager.
        /// </summary>
        Manual = 0,
        CenterOwner = 1,
        CenterScreen = 2,
        /// <summary>
        /// The numeric values are stored inside WindowPosition strings, so they must not be
        /// renumbered.
        /// </summary>
        StaggeredParent = 3,
    }

    /// <summary>
    /// A wrapper enum for WindowState.
    /// </summary>
    public enum WindowState
    {
        /// <summary>
        /// Kept separate from the WPF WindowState so the SDK interfaces have their own type.
        /// </summary>
        Normal,
        Minimized,
        Maximized
    }

}
