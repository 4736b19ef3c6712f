using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
	/// <summary>
	/// The WindowManager service provides utility methods for displaying Windows Forms and Windows Presentation Foundation windows.
	/// </summary>
	public interface IWindowManager
	{
		#region Position Dialog

		/// <summary>
		/// Positions the specified Windows Form dialog relative to the specified owner window.
		/// </summary>
		/// <param name="form">The Form to be displayed.</param>
		/// <param name="position">The position where the form will be shown.</param>
		/// <param name="owner_handle">The window that will own the form.</param>
		/// <param name="startup_location">The position where the form will be shown if unable to use the settings position. Cannot be Manual.</param>
		/// <param name="manual_position">The manual position to show the dialog in.</param>
		void PositionDialog(Form form, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default);

		/// <summary>
		/// Positions the specified Windows Presentation Foundation window relative to the specified owner window.
		/// </summary>
		/// <param name="window">The Window to be displayed.</param>
		/// <param name="position">The position where the window will be shown.</param>
		/// <param name="owner_handle">The window that will own the window.</param>
		/// <param name="startup_location">The position where the window will be shown if unable to use the settings position. Cannot be Manual.</param>
		/// <param name="manual_position">The manual position to show the dialog in.</param>
		void PositionDialog(Window window, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

		/// <summary>
		/// Positions the specified Windows Form dialog relative to the specified owner window.
		/// </summary>
		/// <param name="form">The Form to be displayed.</param>
		/// <param name="position">The setting representing the window position.</param>
		/// <param name="owner_handle">The window that will own the form.</param>
		/// <param name="startup_location">The position where the form will be shown if unable to use the settings position. Cannot be Manual.</param>
		/// <param name="manual_position">The manual position to show the dialog in.</param>
		void PositionDialog(Form form, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default);

		/// <summary>
		/// Positions the specified Windows Presentation Foundation window relative to the specified owner window.
		/// </summary>
		/// <param name="window">The Window to be displayed.</param>
		/// <param name="position">The setting representing the window position.</param>
		/// <param name="owner_handle">The window that will own the window.</param>
		/// <param name="startup_location">The position where the window will be shown if unable to use the settings position. Cannot be Manual.</param>
		/// <param name="manual_position">The manual position to show the dialog in.</param>
		void PositionDialog(Window window, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

		#endregion

		#region Show Windows Form (without setting position support)

		/// <summary>
		/// Shows the specified Windows Form.
		/// </summary>
		/// <param name="form">The Form to be displayed.</param>
		/// <param name="owner_handle">The window that will own the form.</param>
		/// <param name="startup_location">The relative position where the form will be shown.</param>
		/// <param name="manual_position">The manual position to show the dialog in. Will be ignored if <paramref name="startup_location"/> is not set to Manual.</param>
		/// <param name="pre_show_event">Function to run before the window is shown. If the function returns false, window will not be shown.</param>
		/// <param name="post_show_event">Function to run after the window is closed. If the function returns false, code in the finally block will not be executed.</param>
		/// <returns>One of the System.Windows.Forms.DialogResult values.</returns>
		DialogResult ShowDialog(Form form, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

		/// <summary>
		/// Shows the specified Windows Presentation Foundation window.
		/// </summary>
		/// <param name="window">The Window to be displayed.</param>
		/// <param name="owner_handle">The window that will own the window.</param>
		/// <param name="startup_location">The relative position where the window will be shown.</param>
		/// <param name="manual_position">The manual position to show the dialog in. Will be ignored if <paramref name="startup_location"/> is not set to Manual.</param>
		/// <param name="pre_show_event">Function to run before the window is shown. If the function returns false, window will not be shown.</param>
		/// <param name="post_show_event">Function to run after the window is closed. If the function returns false, code in the finally block will not be executed.</param>
		/// <returns>Result of the dialog box.</returns>
		bool? ShowDialog(Window window, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

		#endregion

		#region Show Windows Form (with setting position support)

		/// <summary>
		/// Shows the specified Windows Form.
		/// </summary>
		/// <param name="form">The Form to be displayed.</param>
		/// <param name="position">The position where the form will be shown.</param>
		/// <param name="owner_handle">The window that will own the form.</param>
		/// <param name="fallback_startup_location">
		/// The relative position where the form will be shown if the specified <paramref name="position"/> parameter value is equal to
		/// WindowPosition.Default.
		/// </param>
		/// <param name="manual_position">The manual position to show the dialog in. Will be ignored if <paramref name="fallback_startup_location"/> is not set to Manual.</param>
		/// <param name="pre_show_event">Function to run before the window is shown. If the function returns false, window will not be shown.</param>
		/// <param name="post_show_event">Function to run after the window is closed. If the function returns false, code in the finally block will not be executed.</param>
		/// <returns>One of the System.Windows.Forms.DialogResult values.</returns>
		DialogResult ShowDialog(Form form, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

		/// <summary>
		/// Shows the specified Windows Presentation Foundation window.
		/// </summary>
		/// <param name="window">The Window to be displayed.</param>
		/// <param name="position">The position where the window will be shown.</param>
		/// <param name="owner_handle">The window that will own the window.</param>
		/// <param name="fallback_startup_location">
		/// The relative position where the window will be shown if the specified <paramref name="position"/> parameter value is equal to
		/// WindowPosition.Default.
		/// </param>
		/// <param name="manual_position">The manual position to show the dialog in. Will be ignored if <paramref name="fallback_startup_location"/> is not set to Manual.</param>
		/// <param name="pre_show_event">Function to run before the window is shown. If the function returns false, window will not be shown.</param>
		/// <param name="post_show_event">Function to run after the window is closed. If the function returns false, code in the finally block will not be executed.</param>
		/// <returns>Result of the dialog box.</returns>
		bool? ShowDialog(Window window, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

		/// <summary>
		/// Shows the specified Windows Form.
		/// </summary>
		/// <param name="form">The Form to be displayed.</param>
		/// <param name="position">The setting representing the window position.</param>
		/// <param name="owner_handle">The window that will own the form.</param>
		/// <param name="fallback_startup_location">
		/// The relative position where the form will be shown if the specified <paramref name="position"/> parameter is null
		/// or IsOfficesValue equals False.
		/// </param>
		/// <param name="manual_position">The manual position to show the dialog in. Will be ignored if <paramref name="fallback_startup_location"/> is not set to Manual.</param>
		/// <param name="pre_show_event">Function to run before the window is shown. If the function returns false, window will not be shown.</param>
		/// <param name="post_show_event">Function to run after the window is closed. If the function returns false, code in the finally block will not be executed.</param>
		/// <returns>One of the System.Windows.Forms.DialogResult values.</returns>
		DialogResult ShowDialog(Form form, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

		/// <summary>
		/// Shows the specified Windows Presentation Foundation window.
		/// </summary>
		/// <param name="window">The Window to be displayed.</param>
		/// <param name="position">The setting representing the window position.</param>
		/// <param name="owner_handle">The window that will own the window.</param>
		/// <param name="fallback_startup_location">
		/// The relative position where the window will be shown if the specified <paramref name="position"/> parameter is null
		/// or IsOfficesValue equals False.
		/// </param>
		/// <param name="manual_position">The manual position to show the dialog in. Will be ignored if <paramref name="fallback_startup_location"/> is not set to Manual.</param>
		/// <param name="pre_show_event">Function to run before the window is shown. If the function returns false, window will not be shown.</param>
		/// <param name="post_show_event">Function to run after the window is closed. If the function returns false, code in the finally block will not be executed.</param>
		/// <returns>Result of the dialog box.</returns>
		bool? ShowDialog(Window window, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

		#endregion

		/// <summary>
		/// Get dialog position from specified Windows Form.
		/// </summary>
		/// <param name="form">The Form to determine position for.</param>
		/// <returns>WindowPosition object.</returns>
		WindowPosition GetDialogPosition(Form form);

		/// <summary>
		/// Get dialog position from specified Windows Presentation Foundation window.
		/// </summary>
		/// <param name="window">The Window to determine position for.</param>
		/// <returns>WindowPosition object.</returns>
		WindowPosition GetDialogPosition(Window window);
	}

	/// <summary>
	/// Enumerates possible values of the <see cref="System.Windows.Window.WindowStartupLocation"/> paramater.
	/// </summary>
	public enum WindowStartupLocation
	{
		/// <summary>
		/// Manual startup position.
		/// </summary>
		Manual,

		/// <summary>
		/// Center in parents.
		/// </summary>
		CenterOwner,

		/// <summary>
		/// Center on primary display.
		/// </summary>
		CenterScreen,

		/// <summary>
		/// Top left of owner.
		/// </summary>
		StaggeredParent,
	}

	/// <summary>
	/// Enumerates possible values of the <see cref="System.Windows.Window.WindowState"/> paramater.
	/// </summary>
	public enum WindowState
	{
		/// <summary>
		/// Indicates that the window is not minimized or maximized.
		/// </summary>
		Normal,

		/// <summary>
		/// Indicates that the window is minimized.
		/// </summary>
		Minimized,

		/// <summary>
		/// Indicates that the window is maximized.
		/// </summary>
		Maximized,
	}
}
