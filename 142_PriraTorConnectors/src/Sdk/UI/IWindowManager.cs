using System;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
	/// <summary>
	/// Places and shows both WPF windows and Windows Forms forms, and saves and restores their
	/// positions.
	/// </summary>
	public interface IWindowManager
	{
		/// <summary>
		/// Positions form on the client's screen
		/// </summary>
		/// <param name="form">The form to position</param>
		/// <param name="position">The requested position of the form</param>
		/// <param name="owner_handle">Window handle of the form's owner</param>
		/// <param name="startup_location">Where to position the form if there is no stored position available</param>
		/// <param name="manual_position">Specific position to set the form to if the startUpLocation is set to <see cref="WindowStartupLocation.Manual"/> </param>
		void PositionDialog(Form form, WindowPosition position, IntPtr owner_handle,
			WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default);

		/// <summary>
		/// Positions window on the client's screen
		/// </summary>
		/// <param name="window">The window to position</param>
		/// <param name="position">The requested position of the window</param>
		/// <param name="owner_handle">Window handle of the window's owner</param>
		/// <param name="startup_location">Where to position the window if there is no stored position available</param>
		/// <param name="manual_position">Specific position to set the window to if the startUpLocation is set to <see cref="WindowStartupLocation.Manual"/> </param>
		void PositionDialog(Window window, WindowPosition position, IntPtr owner_handle,
			WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

		/// <summary>
		/// Positions form on the client's screen using a stored position setting.
		/// </summary>
		/// <param name="form">The form to position</param>
		/// <param name="position">The setting from which to read the position</param>
		/// <param name="owner_handle">Window handle of the form's owner</param>
		/// <param name="startup_location">Where to position the form if there is no stored position available</param>
		/// <param name="manual_position">Specific position to set the form to if the startUpLocation is set to <see cref="WindowStartupLocation.Manual"/> </param>
		void PositionDialog(Form form, ISetting position, IntPtr owner_handle,
			WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default);

		/// <summary>
		/// Positions window on the client's screen using a stored position setting.
		/// </summary>
		/// <param name="window">The window to position</param>
		/// <param name="position">The setting from which to read the position</param>
		/// <param name="owner_handle">Window handle of the window's owner</param>
		/// <param name="startup_location">Where to position the window if there is no stored position available</param>
		/// <param name="manual_position">Specific position to set the window to if the startUpLocation is set to <see cref="WindowStartupLocation.Manual"/> </param>
		void PositionDialog(Window window, ISetting position, IntPtr owner_handle,
			WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

		/// <summary>
		/// Shows a form as dialog.
		/// </summary>
		/// <param name="form">The form to show</param>
		/// <param name="owner_handle">Window handle of the form's owner</param>
		/// <param name="startup_location">Where to position the form if there is no stored position available</param>
		/// <param name="manual_position">Specific position to set the form to if the startUpLocation is set to <see cref="WindowStartupLocation.Manual"/> </param>
		/// <param name="pre_show_event">Action to perform before showing the form</param>
		/// <param name="post_show_event">Event to perform after closing the form</param>
		/// <returns>Dialog Result</returns>
		DialogResult ShowDialog(Form form, IntPtr? owner_handle = null,
			WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
			System.Drawing.Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

		/// <summary>
		/// Shows a window as dialog
		/// </summary>
		/// <param name="window">The window to show</param>
		/// <param name="owner_handle">Window handle of the window's owner</param>
		/// <param name="startup_location">Where to position the window if there is no stored position available</param>
		/// <param name="manual_position">Specific position to set the window to if the startUpLocation is set to <see cref="WindowStartupLocation.Manual"/> </param>
		/// <param name="pre_show_event">Action to perform before showing the window</param>
		/// <param name="post_show_event">Event to perform after closing the window</param>
		/// <returns> true if the window was opened successfully; otherwise, false </returns>
		bool? ShowDialog(Window window, IntPtr? owner_handle = null,
			WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

		/// <summary>
		/// Shows a form as dialog.
		/// </summary>
		/// <param name="form">The form to show</param>
		/// <param name="position">The requested position of the form on the client's screen</param>
		/// <param name="owner_handle">Window handle of the form's owner</param>
		/// <param name="fallback_startup_location">Where to position the form if there is no stored position available</param>
		/// <param name="manual_position">Specific position to set the form to if the startUpLocation is set to <see cref="WindowStartupLocation.Manual"/> </param>
		/// <param name="pre_show_event">Action to perform before showing the form</param>
		/// <param name="post_show_event">Event to perform after closing the form</param>
		/// <returns>Dialog Result</returns>
		DialogResult ShowDialog(Form form, WindowPosition position, IntPtr? owner_handle = null,
			WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
			System.Drawing.Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

		/// <summary>
		/// Shows a window as dialog.
		/// </summary>
		/// <param name="window">The window to show</param>
		/// <param name="position">The requested position of the window on the client's screen</param>
		/// <param name="owner_handle">Window handle of the window's owner</param>
		/// <param name="fallback_startup_location">Where to position the window if there is no stored position available</param>
		/// <param name="manual_position">Specific position to set the window to if the startUpLocation is set to <see cref="WindowStartupLocation.Manual"/> </param>
		/// <param name="pre_show_event">Action to perform before showing the window</param>
		/// <param name="post_show_event">Event to perform after closing the window</param>
		/// <returns>Dialog Result</returns>
		bool? ShowDialog(Window window, WindowPosition position, IntPtr? owner_handle = null,
			WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
			Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

		/// <summary>
		/// Shows a form as dialog using a stored position setting.
		/// </summary>
		/// <param name="form">The form to show</param>
		/// <param name="position">The setting from which to read the position</param>
		/// <param name="owner_handle">Window handle of the form's owner</param>
		/// <param name="fallback_startup_location">Where to position the form if there is no stored position available</param>
		/// <param name="manual_position">Specific position to set the form to if the startUpLocation is set to <see cref="WindowStartupLocation.Manual"/> </param>
		/// <param name="pre_show_event">Action to perform before showing the form</param>
		/// <param name="post_show_event">Action to perform after closing the form</param>
		/// <returns>Dialog Result</returns>
		DialogResult ShowDialog(Form form, ISetting position, IntPtr? owner_handle = null,
			WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
			System.Drawing.Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

		/// <summary>
		/// Shows a window as dialog using a stored position setting.
		/// </summary>
		/// <param name="window">The window to show</param>
		/// <param name="position">The setting from which to read the position</param>
		/// <param name="owner_handle">Window handle of the window's owner</param>
		/// <param name="fallback_startup_location">Where to position the window if there is no stored position available</param>
		/// <param name="manual_position">Specific position to set the window to if the startUpLocation is set to <see cref="WindowStartupLocation.Manual"/> </param>
		/// <param name="pre_show_event">Action to perform before showing the window</param>
		/// <param name="post_show_event">Event to perform after closing the window</param>
		/// <returns>Dialog Result</returns>
		bool? ShowDialog(Window window, ISetting position, IntPtr? owner_handle = null,
			WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
			Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

		/// <summary>
		/// Gets the position of the specified form/window on the client's screen, which can later be restored using<see cref="PositionDialog"/>.
		/// Meant to be stored between calls to the connector.
		/// </summary>
		/// <param name="form">The form to retrieve the position of</param>
		/// <returns>The position of the form</returns>
		WindowPosition GetDialogPosition(Form form);

		/// <summary>
		/// WPF counterpart of the Form overload above.
		/// </summary>
		WindowPosition GetDialogPosition(Window window);
	}

	/// <summary>
	/// Window states for this library's dialogs.
	/// </summary>
	public enum WindowState { Normal, Minimized, Maximized }

	/// <summary>
	/// Manual uses the manual_position argument of the IWindowManager methods.
	/// </summary>
	public enum WindowStartupLocation
	{
		Manual,
		CenterOwner,
		CenterScreen,
		StaggeredParent
	}
}
