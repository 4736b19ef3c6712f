/*
 * Declares two dialog contracts. IDialog is internal: it holds a window rectangle, state and
 * startup location, shows modally against a native owner handle, exposes itself as a WinForms
 * IWin32Window, and carries load and close callbacks. IFormTools offers list-choice forms, a
 * custom message box and an input box. The list and input forms return an ActionResult with the
 * choice in out parameters, while the message box returns an int.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI.Dialogs;

namespace PriraTor.Connectors.Sdk.UI {

	internal interface IDialog {
		Rect WindowRect { get; set; }
		/// <summary>
		/// Inside this namespace, WindowState and WindowStartupLocation resolve to the enums
		/// declared here, not the System.Windows types of the same name, because
		/// enclosing-namespace types take precedence over using directives.
		/// </summary>
		WindowState WindowState { get; set; }
		WindowStartupLocation StartupLocation { get; set; }
		bool AllowResize { get; }

		/// <summary>
		/// Returns object, so callers must cast the result themselves.
		/// </summary>
		object ShowDialog(IntPtr owner_handle);

		System.Windows.Forms.IWin32Window AsWin32Window ();

		Action LoadCallback { get; set; }
		Action CloseCallback { get; set; }
	}

	public interface IFormTools {
		ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, string preselected_item, out string selected_item,
		                                    string list_tooltip = null, IntPtr? owner_handle = null);

		ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items,
		                                    IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items,
		                                    string list_tooltip = null, IntPtr? owner_handle = null);

		ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices, string list_tooltip = null, IntPtr? owner_handle = null);

		int ShowCustomMessageBox (string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons, CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, IntPtr? owner_handle = null);

		/// <summary>
		/// Unlike the other forms, owner_handle here is a required IntPtr, not an optional nullable
		/// one.
		/// </summary>
		ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value, string dialog_caption, IntPtr owner_handle);
	}
}
