/*
 * Declares how dialogs are positioned and shown, with each operation overloaded for a Windows
 * Forms Form and for a WPF Window. The position can be given as a WindowPosition or as an
 * ISetting, or left out. A WindowStartupLocation serves as the default or, in the overloads that
 * take a position, as the fallback. ShowDialog returns each toolkit's own result type:
 * DialogResult for a Form and bool? for a Window. GetDialogPosition reads a WindowPosition back
 * from a form or window.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    public interface IWindowManager
    {
        #region PositionDialog

        /// <summary>
        /// manual_position defaults to an empty rectangle, because a struct-typed optional
        /// parameter can only default to new() or default.
        /// </summary>
        void PositionDialog(System.Windows.Forms.Form form, WindowPosition position, IntPtr owner_handle,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
            System.Drawing.Rectangle manual_position = new System.Drawing.Rectangle());

        void PositionDialog(Window window, WindowPosition position, IntPtr owner_handle,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
            Rect manual_position = new Rect());

        void PositionDialog(System.Windows.Forms.Form form, ISetting position, IntPtr owner_handle,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
            System.Drawing.Rectangle manual_position = new System.Drawing.Rectangle());

        void PositionDialog(Window window, ISetting position, IntPtr owner_handle,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
            Rect manual_position = new Rect());

        #endregion

        #region ShowDialog

        /// <summary>
        /// owner_handle is nullable here, unlike in PositionDialog, so a dialog can be shown
        /// without naming an owner; the two Func&lt;bool&gt; hooks are optional.
        /// </summary>
        DialogResult ShowDialog(System.Windows.Forms.Form form, IntPtr? owner_handle = null,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
            System.Drawing.Rectangle manual_position = new System.Drawing.Rectangle(), Func<bool> pre_show_event = null,
            Func<bool> post_show_event = null);

        bool? ShowDialog(Window window, IntPtr? owner_handle = null,
            WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
            Rect manual_position = new Rect(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        /// <summary>
        /// In overloads that take a position, the startup location is named as a fallback rather
        /// than the primary placement.
        /// </summary>
        DialogResult ShowDialog(System.Windows.Forms.Form form, WindowPosition position, IntPtr? owner_handle = null,
            WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
            System.Drawing.Rectangle manual_position = new System.Drawing.Rectangle(), Func<bool> pre_show_event = null,
            Func<bool> post_show_event = null);

        bool? ShowDialog(Window window, WindowPosition position, IntPtr? owner_handle = null,
            WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
            Rect manual_position = new Rect(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        DialogResult ShowDialog(System.Windows.Forms.Form form, ISetting position, IntPtr? owner_handle = null,
            WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
            System.Drawing.Rectangle manual_position = new System.Drawing.Rectangle(), Func<bool> pre_show_event = null,
            Func<bool> post_show_event = null);

        bool? ShowDialog(Window window, ISetting position, IntPtr? owner_handle = null,
            WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
            Rect manual_position = new Rect(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        #endregion

        #region GetDialogPosition

        /// <summary>
        /// One overload per toolkit, mirroring the Form and Window pairs above.
        /// </summary>
        WindowPosition GetDialogPosition(System.Windows.Forms.Form form);
        WindowPosition GetDialogPosition(Window window);

        #endregion
    }

    /// <summary>
    ///     Used to set the startup position of every window we create.
    /// </summary>
    public enum WindowStartupLocation
    {
        /// <summary>
        /// Within this namespace the name resolves to this enum, not to
        /// System.Windows.WindowStartupLocation, even though System.Windows is imported.
        /// </summary>
        Manual,
        CenterOwner,
        CenterScreen,
        StaggeredParent
    }

    /// <summary>
    ///     Used to denote the state that windows should open in.
    /// </summary>
    public enum WindowState
    {
        /// <summary>
        /// Because this enum sits in the same namespace as IDialog, IDialog.WindowState resolves to
        /// it rather than to System.Windows.WindowState, which that file also imports.
        /// </summary>
        Normal,
        Minimized,
        Maximized
    }
}
