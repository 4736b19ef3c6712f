using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using System;
using System.Windows;
using DialogHelper = PriraTor.Connectors.Sdk.UI.DialogHelper;
using DialogResult = System.Windows.Forms.DialogResult;
using WindowStartupLocation = PriraTor.Connectors.Sdk.UI.WindowStartupLocation;

namespace PriraTor.Connectors.Shared.UI
{
	/// <summary>
	/// Provides ability to position and show dialogs.
	/// </summary>
	internal sealed class WindowManager : IWindowManager
	{
		private readonly ILogger _logger;
		/// <summary>
		/// Captured once at construction. Later changes to the context's dialog filter are not seen
		/// by this manager.
		/// </summary>
		private readonly DialogFilter _acceptableDialogs;

		public WindowManager(ILogger logger, IContextAccessor context_accessor)
		{
			_logger = logger;
			_acceptableDialogs = context_accessor.Context.AcceptableDialogs;
		}

		#region PositionDialog()

		/// <summary>
		/// Positions and restores the dialogue position.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <param name="position">The setting.</param>
		/// <param name="owner_handle">When this parameter is 0, parent windows are disabled while the dialog is displayed. When non-zero, no parent windows are disabled. This prevents re-entrant behaviour, which may cause unexpected Exceptions.</param>
		/// <param name="startup_location">The startup location.</param>
		/// <param name="manual_position">A rectangle specifying the initial position at which the window is to be displayed.</param>
		public void PositionDialog(System.Windows.Forms.Form form, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default)
		{
			// The Forms rectangle is converted to a WPF Rect, so Forms and WPF share one helper
			// path.
			var manual_rectangle = ConvertRectangleToRect(manual_position);

			var dialog = CreateDialogHelper(form);
			dialog.PositionDialog(owner_handle, position, startup_location, manual_rectangle);
		}

		/// <summary>
		/// Positions the dialog.
		/// </summary>
		/// <param name="window">The window.</param>
		/// <param name="position">The position.</param>
		/// <param name="owner_handle">When this parameter is 0, parent windows are disabled while the dialog is displayed. When non-zero, no parent windows are disabled. This prevents re-entrant behaviour, which may cause unexpected Exceptions.</param>
		/// <param name="startup_location">The startup location.</param>
		/// <param name="manual_position">A rectangle specifying the initial position at which the window is to be displayed.</param>
		public void PositionDialog(Window window, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default)
		{
			var dialog = CreateDialogHelper(window);
			dialog.PositionDialog(owner_handle, position, startup_location, manual_position);
		}

		/// <summary>
		/// Positions the dialog.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <param name="position">The setting.</param>
		/// <param name="owner_handle">When this parameter is 0, parent windows are disabled while the dialog is displayed. When non-zero, no parent windows are disabled. This prevents re-entrant behaviour, which may cause unexpected Exceptions.</param>
		/// <param name="startup_location">The startup location.</param>
		/// <param name="manual_position">A rectangle specifying the initial position at which the window is to be displayed.</param>
		public void PositionDialog(System.Windows.Forms.Form form, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default)
		{
			var manual_rectangle = ConvertRectangleToRect(manual_position);

			var dialog = CreateDialogHelper(form);
			dialog.PositionDialog(owner_handle, position, startup_location, manual_rectangle);
		}

		/// <summary>
		/// Positions the dialog.
		/// </summary>
		/// <param name="window">The window.</param>
		/// <param name="position">The setting.</param>
		/// <param name="owner_handle">When this parameter is 0, parent windows are disabled while the dialog is displayed. When non-zero, no parent windows are disabled. This prevents re-entrant behaviour, which may cause unexpected Exceptions.</param>
		/// <param name="startup_location">The startup location.</param>
		/// <param name="manual_position">A rectangle specifying the initial position at which the window is to be displayed.</param>
		public void PositionDialog(Window window, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default)
		{
			var dialog = CreateDialogHelper(window);
			dialog.PositionDialog(owner_handle, position, startup_location, manual_position);
		}

		#endregion

		#region ShowDialog()

		/// <summary>
		/// Shows the dialogue, restoring the last position.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <param name="owner_handle">The owner handle.</param>
		/// <param name="startup_location">The fallback startup location (used if the setting is blank).</param>
		/// <param name="manual_position">A rectangle specifying the initial position at which the window is to be displayed.</param>
		/// <param name="pre_show_event">The pre show event.</param>
		/// <param name="post_show_event">The post show event.</param>
		/// <returns>The dialog result.</returns>
		public DialogResult ShowDialog(
			System.Windows.Forms.Form form,
			IntPtr? owner_handle = null,
			WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
			System.Drawing.Rectangle manual_position = default,
			Func<bool> pre_show_event = null,
			Func<bool> post_show_event = null)
		{
			// A fresh WindowPosition is used, so nothing earlier is restored and what the helper
			// records is not kept after the call.
			var dialog = CreateDialogHelper(form);
			// Forms overloads pass DialogResult.Abort where the WPF ones pass false. Keep each
			// value paired with its toolkit's return type.
			return dialog.ShowDialog(new WindowPosition(), owner_handle ?? IntPtr.Zero, startup_location, ConvertRectangleToRect(manual_position), pre_show_event, post_show_event, DialogResult.Abort);
		}

		/// <summary>
		/// Shows the dialogue, restoring the last position.
		/// </summary>
		/// <param name="window">The window.</param>
		/// <param name="owner_handle">The owner handle.</param>
		/// <param name="startup_location">The fallback startup location (used if the setting is blank).</param>
		/// <param name="manual_position">A rectangle specifying the initial position at which the window is to be displayed.</param>
		/// <param name="pre_show_event">The pre show event.</param>
		/// <param name="post_show_event">The post show event.</param>
		/// <returns>The dialog result.</returns>
		public bool? ShowDialog(
			Window window,
			IntPtr? owner_handle = null,
			WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner,
			Rect manual_position = default,
			Func<bool> pre_show_event = null,
			Func<bool> post_show_event = null)
		{
			var dialog = CreateDialogHelper(window);
			// Same as the Forms overload: a fresh position, so no placement carries over between
			// calls.
			return dialog.ShowDialog(new WindowPosition(), owner_handle ?? IntPtr.Zero, startup_location, manual_position, pre_show_event, post_show_event, false);
		}

		/// <summary>
		/// Shows the dialogue, restoring the last position.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <param name="position">The position</param>
		/// <param name="owner_handle">The owner handle.</param>
		/// <param name="fallback_startup_location">The fallback startup location (used if the setting is blank).</param>
		/// <param name="manual_position">A rectangle specifying the initial position at which the window is to be displayed, if <paramref name="position"/> is empty.</param>
		/// <param name="pre_show_event">The pre show event.</param>
		/// <param name="post_show_event">The post show event.</param>
		/// <returns>The dialog result.</returns>
		public DialogResult ShowDialog(
			System.Windows.Forms.Form form,
			WindowPosition position,
			IntPtr? owner_handle = null,
			WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
			System.Drawing.Rectangle manual_position = default,
			Func<bool> pre_show_event = null,
			Func<bool> post_show_event = null)
		{
			var dialog = CreateDialogHelper(form);
			// The caller's position object is handed to the helper, so the caller can keep it and
			// reuse it.
			return dialog.ShowDialog(position, owner_handle ?? IntPtr.Zero, fallback_startup_location, ConvertRectangleToRect(manual_position), pre_show_event, post_show_event, DialogResult.Abort);
		}

		/// <summary>
		/// Shows the dialogue, restoring the last position.
		/// </summary>
		/// <param name="window">The window.</param>
		/// <param name="position">The position</param>
		/// <param name="owner_handle">The owner handle.</param>
		/// <param name="fallback_startup_location">The fallback startup location (used if the setting is blank).</param>
		/// <param name="manual_position">A rectangle specifying the initial position at which the window is to be displayed, if <paramref name="position"/> is empty.</param>
		/// <param name="pre_show_event">The pre show event.</param>
		/// <param name="post_show_event">The post show event.</param>
		/// <returns>The dialog result.</returns>
		public bool? ShowDialog(
			Window window,
			WindowPosition position,
			IntPtr? owner_handle = null,
			WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
			Rect manual_position = default,
			Func<bool> pre_show_event = null,
			Func<bool> post_show_event = null)
		{
			var dialog = CreateDialogHelper(window);
			return dialog.ShowDialog(position, owner_handle ?? IntPtr.Zero, fallback_startup_location, manual_position, pre_show_event, post_show_event, false);
		}

		/// <summary>
		/// Shows the dialogue, restoring the last position.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <param name="position">The position</param>
		/// <param name="owner_handle">The owner handle.</param>
		/// <param name="fallback_startup_location">The fallback startup location (used if the setting is blank).</param>
		/// <param name="manual_position">A rectangle specifying the initial position at which the window is to be displayed, if <paramref name="position"/> is empty.</param>
		/// <param name="pre_show_event">The pre show event.</param>
		/// <param name="post_show_event">The post show event.</param>
		/// <returns>The dialog result.</returns>
		public DialogResult ShowDialog(
			System.Windows.Forms.Form form,
			ISetting position,
			IntPtr? owner_handle = null,
			WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
			System.Drawing.Rectangle manual_position = default,
			Func<bool> pre_show_event = null,
			Func<bool> post_show_event = null)
		{
			var dialog = CreateDialogHelper(form);
			// The ISetting variant lets the helper work on the stored setting directly instead of
			// an in-memory position.
			return dialog.ShowDialog(position, owner_handle ?? IntPtr.Zero, fallback_startup_location, ConvertRectangleToRect(manual_position), pre_show_event, post_show_event, DialogResult.Abort);
		}

		/// <summary>
		/// Shows the dialogue, restoring the last position.
		/// </summary>
		/// <param name="window">The window.</param>
		/// <param name="position">The position</param>
		/// <param name="owner_handle">The owner handle.</param>
		/// <param name="fallback_startup_location">The fallback startup location (used if the setting is blank).</param>
		/// <param name="manual_position">A rectangle specifying the initial position at which the window is to be displayed, if <paramref name="position"/> is empty.</param>
		/// <param name="pre_show_event">The pre show event.</param>
		/// <param name="post_show_event">The post show event.</param>
		/// <returns>The dialog result.</returns>
		public bool? ShowDialog(
			Window window,
			ISetting position,
			IntPtr? owner_handle = null,
			WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
			Rect manual_position = default,
			Func<bool> pre_show_event = null,
			Func<bool> post_show_event = null)
		{
			var dialog = CreateDialogHelper(window);
			return dialog.ShowDialog(position, owner_handle ?? IntPtr.Zero, fallback_startup_location, manual_position, pre_show_event, post_show_event, false);
		}

		#endregion

		/// <summary>
		/// Extracts size and position information out of window.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>The window position.</returns>
		public WindowPosition GetDialogPosition(System.Windows.Forms.Form form)
		{
			// Each call returns a new object. Changing it does not affect the window or any stored
			// setting.
			var position = new WindowPosition();

			var dialog = CreateDialogHelper(form);
			dialog.ReadPosition(position);

			return position;
		}

		/// <summary>
		/// Extracts size and position information out of window.
		/// </summary>
		/// <param name="window">The window.</param>
		/// <returns>The window position.</returns>
		public WindowPosition GetDialogPosition(Window window)
		{
			var position = new WindowPosition();

			var dialog = CreateDialogHelper(window);
			dialog.ReadPosition(position);

			return position;
		}

		/// <summary>
		/// A new helper is built for every call and none is reused. Each one carries the dialog
		/// filter captured in the constructor.
		/// </summary>
		private DialogHelper CreateDialogHelper(Window window)
		{
			return new DialogHelper(_logger, new WindowDialogAdapter(window), _acceptableDialogs);
		}

		private DialogHelper CreateDialogHelper(System.Windows.Forms.Form form)
		{
			return new DialogHelper(_logger, new FormDialogAdapter(form), _acceptableDialogs);
		}

		private static Rect ConvertRectangleToRect(System.Drawing.Rectangle rectangle)
		{
			// Values are copied unit for unit with no DPI scaling. For example, Rectangle(10, 20,
			// 300, 200) becomes Rect(10, 20, 300, 200). The default Rectangle gives an all-zero
			// Rect.
			return new Rect(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
		}
	}
}
