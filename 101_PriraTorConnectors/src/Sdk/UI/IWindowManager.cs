using System.Drawing;
using System.Windows;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    public interface IWindowManager
    {
        /// <summary>
        /// This overload places a form that is already built from a saved WindowPosition, without
        /// showing it.
        /// </summary>
        void PositionDialog(
            System.Windows.Forms.Form       form,
            WindowPosition                  position,
            nint                            owner_handle,
            WindowStartupLocation           startup_location = WindowStartupLocation.CenterOwner,
            Rectangle                       manual_position = default
        );

        void PositionDialog(
            Window                          window,
            WindowPosition                  position,
            nint                            owner_handle,
            WindowStartupLocation           startup_location = WindowStartupLocation.CenterOwner,
            Rect                            manual_position = default
        );

        /// <summary>
        /// These overloads take the position as an ISetting, so a placement stored in settings can
        /// be applied directly.
        /// </summary>
        void PositionDialog(
            System.Windows.Forms.Form       form,
            ISetting                        position,
            nint                            owner_handle,
            WindowStartupLocation           startup_location = WindowStartupLocation.CenterOwner,
            Rectangle                       manual_position = default
        );

        void PositionDialog(
            Window                          window,
            ISetting                        position,
            nint                            owner_handle,
            WindowStartupLocation           startup_location = WindowStartupLocation.CenterOwner,
            Rect                            manual_position = default
        );

        /// <summary>
        /// manual_position is used only when startup_location is Manual. Its default, an empty
        /// rectangle, sits at the origin with zero size.
        /// </summary>
        System.Windows.Forms.DialogResult ShowDialog(
            System.Windows.Forms.Form       form,
            nint?                           owner_handle = null,
            WindowStartupLocation           startup_location = WindowStartupLocation.CenterOwner,
            Rectangle                       manual_position = default,
            Func<bool>?                     pre_show_event = null,
            Func<bool>?                     post_show_event = null
        );

        bool? ShowDialog(
            Window                          window,
            nint?                           owner_handle = null,
            WindowStartupLocation           startup_location = WindowStartupLocation.CenterOwner,
            Rect                            manual_position = default,
            Func<bool>?                     pre_show_event = null,
            Func<bool>?                     post_show_event = null
        );

        /// <summary>
        /// Here a saved position is tried first, and fallback_startup_location is used when that
        /// position cannot be applied.
        /// </summary>
        System.Windows.Forms.DialogResult ShowDialog(
            System.Windows.Forms.Form       form,
            WindowPosition                  position,
            nint?                           owner_handle = null,
            WindowStartupLocation           fallback_startup_location = WindowStartupLocation.CenterOwner,
            Rectangle                       manual_position = default,
            Func<bool>?                     pre_show_event = null,
            Func<bool>?                     post_show_event = null
        );

        bool? ShowDialog(
            Window                          window,
            WindowPosition                  position,
            nint?                           owner_handle = null,
            WindowStartupLocation           fallback_startup_location = WindowStartupLocation.CenterOwner,
            Rect                            manual_position = default,
            Func<bool>?                     pre_show_event = null,
            Func<bool>?                     post_show_event = null
        );

        System.Windows.Forms.DialogResult ShowDialog(
            System.Windows.Forms.Form       form,
            ISetting                        position,
            nint?                           owner_handle = null,
            WindowStartupLocation           fallback_startup_location = WindowStartupLocation.CenterOwner,
            Rectangle                       manual_position = default,
            Func<bool>?                     pre_show_event = null,
            Func<bool>?                     post_show_event = null
        );

        bool? ShowDialog(
            Window                          window,
            ISetting                        position,
            nint?                           owner_handle = null,
            WindowStartupLocation           fallback_startup_location = WindowStartupLocation.CenterOwner,
            Rect                            manual_position = default,
            Func<bool>?                     pre_show_event = null,
            Func<bool>?                     post_show_event = null
        );

        /// <summary>
        /// Reads the current placement back so it can be saved and passed to a later ShowDialog
        /// call.
        /// </summary>
        WindowPosition GetDialogPosition(
            System.Windows.Forms.Form       form
        );

        WindowPosition GetDialogPosition(
            Window                          window
        );
    }

    //
    // Summary:
    //     Specifies position of a window when it is first shown.
    public enum WindowStartupLocation
    {
        //
        // Summary:
        //     The startup location of a window is determined by that window's System.Windows.Window.Left,
        //     System.Windows.Window.Top, System.Windows.Window.Width, and System.Windows.Window.Height
        //     properties.
        Manual,
        //
        // Summary:
        //     The center of a child window is aligned with the center of the parent window.
        CenterOwner,
        //
        // Summary:
        //     The center of a window is aligned with the center of the screen that it is displayed
        //     on. The screen is based on the window's desired size not the actual size so if
        //     you are changing the size you will hit issues with this hence the reason for use
        //     rarely.
        CenterScreen,
        //
        // Summary:
        //     A window is positioned based on the parent window.
        StaggeredParent
    }

    //
    // Summary:
    //     Specifies the window state.
    public enum WindowState
    {
        //
        // Summary:
        //     The window is in the normal state.
        Normal,
        //
        // Summary:
        //     The window is minimized.
        Minimized,
        //
        // Summary:
        //     The window is maximized.
        Maximized
    }
}
