/*
 * Declares how connector dialogs are positioned, shown modally and measured, with each operation
 * offered for both a WinForms Form and a WPF Window. Positioning and showing take a WindowPosition
 * or an ISetting, plus an owner handle, a startup location and a manual rectangle in the matching
 * framework's type. GetDialogPosition reads a window's placement back as a WindowPosition, the
 * type the positioned ShowDialog overloads accept.
 */
using System.Windows.Forms;
using System;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI;

public interface IWindowManager
{
  /// <summary>
  /// The overloads differ only by framework: Form takes a System.Drawing.Rectangle and Window takes
  /// a System.Windows.Rect. Both default to CenterOwner, and here the owner handle is required.
  /// </summary>
  void PositionDialog(Form form, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default);
  void PositionDialog(System.Windows.Window window, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Windows.Rect manual_position = default);

  void PositionDialog(Form form, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default);
  void PositionDialog(System.Windows.Window window, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Windows.Rect manual_position = default);

  /// <summary>
  /// Shows a dialog modally without a saved position. Form overloads return DialogResult, and
  /// Window overloads return a nullable bool, as WPF's Window.ShowDialog does. pre_show_event and
  /// post_show_event are optional hooks that return bool.
  /// </summary>
  DialogResult ShowDialog(Form form,
                          IntPtr? owner_handle = null,
                          WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
                          System.Drawing.Rectangle manual_position = default,
                          Func<bool> pre_show_event = null,
                          Func<bool> post_show_event = null);

  bool? ShowDialog(System.Windows.Window window,
                   IntPtr? owner_handle = null,
                   WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
                   System.Windows.Rect manual_position = default,
                   Func<bool> pre_show_event = null,
                   Func<bool> post_show_event = null);

  /// <summary>
  /// Overloads that take a WindowPosition or ISetting name the startup parameter
  /// fallback_startup_location and keep owner_handle optional, unlike PositionDialog.
  /// </summary>
  DialogResult ShowDialog(Form form,
                          WindowPosition position,
                          IntPtr? owner_handle = null,
                          WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
                          System.Drawing.Rectangle manual_position = default,
                          Func<bool> pre_show_event = null,
                          Func<bool> post_show_event = null);

  bool? ShowDialog(System.Windows.Window window,
                   WindowPosition position,
                   IntPtr? owner_handle = null,
                   WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
                   System.Windows.Rect manual_position = default,
                   Func<bool> pre_show_event = null,
                   Func<bool> post_show_event = null);

  DialogResult ShowDialog(Form form,
                          ISetting position,
                          IntPtr? owner_handle = null,
                          WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
                          System.Drawing.Rectangle manual_position = default,
                          Func<bool> pre_show_event = null,
                          Func<bool> post_show_event = null);

  bool? ShowDialog(System.Windows.Window window,
                   ISetting position,
                   IntPtr? owner_handle = null,
                   WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
                   System.Windows.Rect manual_position = default,
                   Func<bool> pre_show_event = null,
                   Func<bool> post_show_event = null);

  /// <summary>
  /// Returns the window's placement as a WindowPosition, the type accepted by the WindowPosition
  /// overloads above.
  /// </summary>
  WindowPosition GetDialogPosition(Form form);
  WindowPosition GetDialogPosition(System.Windows.Window window);
}
