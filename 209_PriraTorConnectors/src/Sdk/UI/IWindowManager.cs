/*
 * Declares window placement and modal display for both WinForms Forms and WPF Windows, with each
 * operation overloaded once per toolkit. Placement can come from a WindowPosition value, from an
 * ISetting, or from a startup location with an optional manual rectangle. GetDialogPosition reads
 * a WindowPosition back from a window, the same type the positioning overloads accept. ShowDialog
 * returns each toolkit's own result type: DialogResult for a Form, and a nullable bool for a
 * Window.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
	/// <summary>
	/// Implements a service that coordinates between the connector environment and Windows
	/// </summary>
	/// <remarks>
	/// Known uses:
	/// 1) Dispatch dialog windows into the connector context
	/// 2) Restore window layouts from saved settings
	/// </remarks>
	public interface IWindowManager
	{
		/// <summary>
		/// Form overloads take an integer System.Drawing.Rectangle and Window overloads take a WPF
		/// Rect. In PositionDialog the owner_handle is required.
		/// </summary>
		void PositionDialog(Form form, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default);

		void PositionDialog(Window window, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

		void PositionDialog(Form form, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default);

		void PositionDialog(Window window, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

		/// <summary>
		/// Here owner_handle is optional. The pre_show_event and post_show_event hooks are optional
		/// Func&lt;bool&gt; callbacks, and how their results are used is up to the implementation.
		/// </summary>
		DialogResult ShowDialog(Form form, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

		bool? ShowDialog(Window window, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

		/// <summary>
		/// When an explicit position argument is also passed, the startup location parameter is
		/// named fallback_startup_location.
		/// </summary>
		DialogResult ShowDialog(Form form, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

		bool? ShowDialog(Window window, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

		DialogResult ShowDialog(Form form, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, System.Drawing.Rectangle manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

		bool? ShowDialog(Window window, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool>? pre_show_event = null, Func<bool>? post_show_event = null);

		/// <summary>
		/// Returns the same WindowPosition type that PositionDialog and ShowDialog accept, so a
		/// window's layout can be read and later passed back.
		/// </summary>
		WindowPosition GetDialogPosition(Form form);

		WindowPosition GetDialogPosition(Window window);
		}
}
