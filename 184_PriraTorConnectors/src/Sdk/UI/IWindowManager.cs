/*
 * Declares how dialogs are placed and shown, with each operation offered for both Windows Forms
 * forms and WPF windows. Placement comes from a WindowPosition value, from an ISetting, or from a
 * startup location, and an optional manual_position rectangle can also be given. The Forms
 * overloads take a System.Drawing.Rectangle and return DialogResult, while the WPF overloads take
 * a System.Windows.Rect and return bool?. GetDialogPosition reads a placement back as the same
 * WindowPosition type that PositionDialog and ShowDialog accept.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using Window = System.Windows.Window;

namespace PriraTor.Connectors.Sdk.UI;

public interface IWindowManager
{
    /// <summary>
    /// The four PositionDialog overloads cross Forms or WPF with a WindowPosition or an ISetting;
    /// owner_handle is required here but nullable on ShowDialog.
    /// </summary>
    void PositionDialog(Form form,
                        WindowPosition position,
                        nint owner_handle,
                        WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
                        Rectangle manual_position = default);

    void PositionDialog(Window window,
                        WindowPosition position,
                        nint owner_handle,
                        WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
                        System.Windows.Rect manual_position = default);

    void PositionDialog(Form form,
                        ISetting position,
                        nint owner_handle,
                        WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
                        Rectangle manual_position = default);

    void PositionDialog(Window window,
                        ISetting position,
                        nint owner_handle,
                        WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
                        System.Windows.Rect manual_position = default);

    /// <summary>
    /// pre_show_event and post_show_event are optional Func&lt;bool&gt; hooks that every ShowDialog
    /// overload accepts.
    /// </summary>
    DialogResult ShowDialog(Form form,
                             nint? owner_handle = null,
                             WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
                             Rectangle manual_position = default,
                             Func<bool> pre_show_event = null,
                             Func<bool> post_show_event = null);

    bool? ShowDialog(Window window,
                     nint? owner_handle = null,
                     WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
                     System.Windows.Rect manual_position = default,
                     Func<bool> pre_show_event = null,
                     Func<bool> post_show_event = null);

    /// <summary>
    /// In the overloads that also take a saved position, the startup location parameter is named
    /// fallback_startup_location; the plain overloads call it startup_location.
    /// </summary>
    DialogResult ShowDialog(Form form,
                             WindowPosition position,
                             nint? owner_handle = null,
                             WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
                             Rectangle manual_position = default,
                             Func<bool> pre_show_event = null,
                             Func<bool> post_show_event = null);

    bool? ShowDialog(Window window,
                     WindowPosition position,
                     nint? owner_handle = null,
                     WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
                     System.Windows.Rect manual_position = default,
                     Func<bool> pre_show_event = null,
                     Func<bool> post_show_event = null);

    DialogResult ShowDialog(Form form,
                             ISetting position,
                             nint? owner_handle = null,
                             WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
                             Rectangle manual_position = default,
                             Func<bool> pre_show_event = null,
                             Func<bool> post_show_event = null);

    bool? ShowDialog(Window window,
                     ISetting position,
                     nint? owner_handle = null,
                     WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
                     System.Windows.Rect manual_position = default,
                     Func<bool> pre_show_event = null,
                     Func<bool> post_show_event = null);

    WindowPosition GetDialogPosition(Form form);
    WindowPosition GetDialogPosition(Window window);
}

/// <summary>
/// Values 0 to 2 line up with WPF's System.Windows.WindowState, though this enum is a separate
/// type.
/// </summary>
public enum WindowState
{
    Normal = 0,
    Minimized = 1,
    Maximized = 2
}

/// <summary>
/// A separate type from WPF's WindowStartupLocation. Here CenterOwner is 1 and CenterScreen is 2,
/// the reverse of WPF's numbering, so a cast between the two swaps them. StaggeredParent has no WPF
/// counterpart.
/// </summary>
public enum WindowStartupLocation
{
    Manual = 0,
    CenterOwner = 1,
    CenterScreen = 2,
    StaggeredParent = 3
}
