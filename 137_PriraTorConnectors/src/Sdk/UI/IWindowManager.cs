using PriraTor.Connectors.Sdk.Client;
using System.Windows.Forms;
using Rect = System.Windows.Rect;
using Window = System.Windows.Window;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// The explicit values keep stored settings stable, so members must not be renumbered.
/// </summary>
public enum WindowStartupLocation
{
  /// <summary>
  /// The window's position is explicitly set by the position parameter specified in the ShowDialog method.
  /// </summary>
  Manual = 0,
  /// <summary>
  /// The location used by the window depend on the specified owner, it will override the position defined, default to the fallback location if no owner is specified.
  /// </summary>
  CenterOwner = 1,
  /// <summary>
  /// The window's position is set to the center of the screen.
  /// </summary>
  CenterScreen = 2,
  /// <summary>
  /// The window's position is set to the parent's location plus 30px horizontally and vertically for each level down the window hierarchy.
  /// </summary>
  StaggeredParent = 3,
};

/// <summary>
/// Specifies the window state of a Window, such as the window's visible or minimized state.
/// </summary>
public enum WindowState
{
  Normal = 0,
  Minimized = 1,
  Maximized = 2
};

/// <summary>
/// Places and shows WinForms and WPF dialogs the same way; each call has a Form overload and a
/// Window overload.
/// </summary>
public interface IWindowManager
{
  /// <summary>
  /// Positions the dialog in the setting position of a window form onto the desktop
  /// </summary>
  /// <param name="form">Form</param>
  /// <param name="position">WindowPosition</param>
  /// <param name="owner_handle">Handle to the owner window</param>
  /// <param name="startup_location">Startup Location of the Window</param>
  /// <param name="manual_position">The manual position rectangle specified in the ShowDialog call</param>
  void PositionDialog(Form form, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default);
  
  /// <summary>
  /// Positions the dialog in the setting position of a window form onto the desktop
  /// </summary>
  /// <param name="window">Window</param>
  /// <param name="position">WindowPosition</param>
  /// <param name="owner_handle">Handle to the owner window</param>
  /// <param name="startup_location">Startup Location of the Window</param>
  /// <param name="manual_position">The manual position rectangle specified in the ShowDialog call</param>
  void PositionDialog(Window window, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

  /// <summary>
  /// Positions the dialog in the setting position of a window form onto the desktop
  /// </summary>
  /// <param name="form">Form</param>
  /// <param name="position">Setting - The setting type for a Window Position</param>
  /// <param name="owner_handle">Handle to the owner window</param>
  /// <param name="startup_location">Startup Location of the Window</param>
  /// <param name="manual_position">The manual position rectangle specified in the ShowDialog call</param>
  void PositionDialog(Form form, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default);
  
  /// <summary>
  /// Positions the dialog in the setting position of a window form onto the desktop
  /// </summary>
  /// <param name="window">Window</param>
  /// <param name="position">Setting - The setting type for a Window Position</param>
  /// <param name="owner_handle">Handle to the owner window</param>
  /// <param name="startup_location">Startup Location of the Window</param>
  /// <param name="manual_position">The manual position rectangle specified in the ShowDialog call</param>
  void PositionDialog(Window window, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

  /// <summary>
  /// Shows a windows form as a modal dialog to the owner
  /// </summary>
  /// <param name="form">Windows Form</param>
  /// <param name="owner_handle">Handle to the owner window</param>
  /// <param name="startup_location">The startup location of the window</param>
  /// <param name="manual_position">The manual position rectangle specified in the ShowDialog call</param>
  /// <param name="pre_show_event">If given, an action to run before the dialog is shown</param>
  /// <param name="post_show_event">If given, an action to run after the dialog is completed but before disposed</param>
  /// <returns>The result of the modal operation</returns>
  DialogResult ShowDialog(Form form, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

  /// <summary>
  /// Shows a Windows Presentation Framework window as a modal dialog to the owner
  /// </summary>
  /// <param name="window">WPF Window</param>
  /// <param name="owner_handle">Handle to the owner window</param>
  /// <param name="startup_location">The startup location of the window</param>
  /// <param name="manual_position">The manual position rectangle specified in the ShowDialog call</param>
  /// <param name="pre_show_event">If given, an action to run before the dialog is shown</param>
  /// <param name="post_show_event">If given, an action to run after the dialog is completed but before disposed</param>
  /// <returns>The result of the modal operation</returns>
  bool? ShowDialog(Window window, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

  /// <summary>
  /// Shows a windows form as a modal dialog to the owner
  /// </summary>
  /// <param name="form">Windows Form</param>
  /// <param name="position">WindowPosition object of various window position info.</param>
  /// <param name="owner_handle">Handle to the owner window</param>
  /// <param name="fallback_startup_location">The fallback startup location of the window</param>
  /// <param name="manual_position">The manual position rectangle specified in the ShowDialog call</param>
  /// <param name="pre_show_event">If given, an action to run before the dialog is shown</param>
  /// <param name="post_show_event">If given, an action to run after the dialog is completed but before disposed</param>
  /// <returns>The result of the modal operation</returns>
  DialogResult ShowDialog(Form form, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);
  
  /// <summary>
  /// Shows a Windows Presentation Framework window as a modal dialog to the owner
  /// </summary>
  /// <param name="window">WPF Window</param>
  /// <param name="position">WindowPosition object of various window position info.</param>
  /// <param name="owner_handle">Handle to the owner window</param>
  /// <param name="fallback_startup_location">The fallback startup location of the window</param>
  /// <param name="manual_position">The manual position rectangle specified in the ShowDialog call</param>
  /// <param name="pre_show_event">If given, an action to run before the dialog is shown</param>
  /// <param name="post_show_event">If given, an action to run after the dialog is completed but before disposed</param>
  /// <returns>The result of the modal operation</returns>
  bool? ShowDialog(Window window, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);
  
  /// <summary>
  /// Shows a windows form as a modal dialog to the owner
  /// </summary>
  /// <param name="form">Windows Form</param>
  /// <param name="position">The window position setting - The setting type for a Window Position</param>
  /// <param name="owner_handle">Handle to the owner window</param>
  /// <param name="fallback_startup_location">The fallback startup location of the window</param>
  /// <param name="manual_position">The manual position rectangle specified in the ShowDialog call</param>
  /// <param name="pre_show_event">If given, an action to run before the dialog is shown</param>
  /// <param name="post_show_event">If given, an action to run after the dialog is completed but before disposed</param>
  /// <returns>The result of the modal operation</returns>
  DialogResult ShowDialog(Form form, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);
  
  /// <summary>
  /// Shows a Windows Presentation Framework window as a modal dialog to the owner
  /// </summary>
  /// <param name="window">WPF Window</param>
  /// <param name="position">The window position setting - The setting type for a Window Position</param>
  /// <param name="owner_handle">Handle to the owner window</param>
  /// <param name="fallback_startup_location">The fallback startup location of the window</param>
  /// <param name="manual_position">The manual position rectangle specified in the ShowDialog call</param>
  /// <param name="pre_show_event">If given, an action to run before the dialog is shown</param>
  /// <param name="post_show_event">If given, an action to run after the dialog is completed but before disposed</param>
  /// <returns>The result of the modal operation</returns>
  bool? ShowDialog(Window window, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

  /// <summary>
  /// Returns a WindowPosition object representing the position and size of a windows form
  /// </summary>
  /// <returns>Window Position object</returns>
  WindowPosition GetDialogPosition(Form form);

  /// <summary>
  /// Returns a WindowPosition Dictionary representing the position and size of a windows presenation form
  /// </summary>
  /// <returns>Window Position object</returns>
  WindowPosition GetDialogPosition(Window window);
}
