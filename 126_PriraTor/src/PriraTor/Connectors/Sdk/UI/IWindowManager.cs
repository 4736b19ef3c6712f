using System;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// Inside this namespace, this type takes precedence over the WPF WindowStartupLocation brought in
/// by using System.Windows. StaggeredParent has no WPF counterpart, and the values are fixed
/// integers.
/// </summary>
public enum WindowStartupLocation : int {
  Manual = 0,
  CenterOwner = 1,
  CenterScreen = 2,
  StaggeredParent = 3
}

/// <summary>
/// Each operation comes in pairs: Form with Rectangle and DialogResult, and WPF Window with Rect
/// and bool?. Position is given either as a WindowPosition or as an ISetting.
/// </summary>
public interface IWindowManager {

  #region positioning
  
  /// <summary>
  /// owner_handle is required here, but ShowDialog takes it as a nullable optional.
  /// </summary>
  void PositionDialog(Form form, WindowPosition position, IntPtr owner_handle, 
    WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default);

  /// <summary>
  /// Only sets the dialog position. Does not attempt to open or show the dialog.
  /// </summary>
  void PositionDialog(Window window, WindowPosition position, IntPtr owner_handle, 
    WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

  void PositionDialog(Form form, ISetting position, IntPtr owner_handle, 
    WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default);

  void PositionDialog(Window window, ISetting position, IntPtr owner_handle, 
    WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

  #endregion
  
  #region showdialogs

  DialogResult ShowDialog(Form form, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, 
    System.Drawing.Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

  bool? ShowDialog(Window window, IntPtr? owner_handle = null, 
    WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

  DialogResult ShowDialog(Form form, WindowPosition position, IntPtr? owner_handle = null, 
    WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

  /// <summary>
  /// Shows the Window in positon using ShowDialog() method, so is modal. If owner_hwnd==0 then does not centre.
  /// The Load happens after the position has been set.
  /// Use startup_location=WindowStartupLocation.CenterOwner to centre on the owner window.
  /// Note: if the new dialog is wider or taller then if it is centered it can position off-screen.
  /// Also positions the control buttons.
  /// </summary>
  bool? ShowDialog(Window window, WindowPosition position, IntPtr? owner_handle = null, 
    WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

  DialogResult ShowDialog(Form form, ISetting position, IntPtr? owner_handle = null, 
    WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

  bool? ShowDialog(Window window, ISetting position, IntPtr? owner_handle = null, 
    WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
  #endregion

  #region control button locations
  /// <summary>
  /// The returned WindowPosition has the same type that PositionDialog and ShowDialog accept, so it
  /// can be passed straight back to them.
  /// </summary>
  WindowPosition GetDialogPosition(Form form);

  WindowPosition GetDialogPosition(Window window);

  #endregion
}

#region dialog

/// <summary>
/// Inside this namespace, this type takes precedence over System.Windows.WindowState, so
/// IDialog.WindowState resolves to it.
/// </summary>
public enum WindowState {
  Normal,
  Minimized,
  Maximized
}


#endregion
