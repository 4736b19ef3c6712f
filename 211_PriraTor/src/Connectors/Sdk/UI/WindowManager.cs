/*
 * Defines window startup and state enums and the contract for positioning and showing dialogs,
 * with parallel overloads for WinForms Forms and WPF Windows. A position can come from a
 * WindowPosition, an ISetting, or a startup location with an optional manual rectangle. ShowDialog
 * also takes pre-show and post-show Func<bool> hooks. GetDialogPosition reads a dialog's position
 * back as a WindowPosition, the same type the positioning overloads accept.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI.Dialogs;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace PriraTor.Connectors.Sdk.UI {
	/// <summary>
	/// WPF's own enum orders Manual, CenterScreen and CenterOwner as 0, 1 and 2. An int cast from
	/// this enum therefore turns CenterOwner (1) into CenterScreen, and StaggeredParent (3) has no
	/// WPF value.
	/// </summary>
	public enum WindowStartupLocation {
		Manual,
		CenterOwner,
		CenterScreen,
		StaggeredParent
	}

	/// <summary>
	/// The values 0, 1 and 2 line up with both WPF WindowState and WinForms FormWindowState.
	/// </summary>
	public enum WindowState {
		Normal,
		Minimized,
		Maximized
	}

	public interface IWindowManager {
		/// <summary>
		/// Optional struct parameters can only default to new(), so manual_position defaults to an
		/// all-zero rectangle.
		/// </summary>
		void						PositionDialog(Form form,   WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new Rectangle());
		void						PositionDialog(Window window, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new Rect());

		void						PositionDialog(Form form,   ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new Rectangle());
		void						PositionDialog(Window window, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new Rect());

		System.Windows.Forms.DialogResult ShowDialog (Form form, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new Rectangle(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
		/// <summary>
		/// The WPF variant returns bool?, as Window.ShowDialog does, while the Form variant returns
		/// DialogResult.
		/// </summary>
		bool?						ShowDialog (Window window, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new Rect(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
		
		System.Windows.Forms.DialogResult ShowDialog(Form form, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = new Rectangle(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
		bool? ShowDialog(Window window, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
		                 Rect manual_position = new Rect(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
		
		System.Windows.Forms.DialogResult ShowDialog(Form form, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner,
		                                             Rectangle manual_position = new Rectangle(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
		bool? ShowDialog (Window window, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = new Rect(), Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

		WindowPosition GetDialogPosition (Form form);
		WindowPosition GetDialogPosition (Window window);
	}
}
