using System;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
	/// <summary>
	/// Container for generic dialogs and user interaction
	/// </summary>
	public interface IFormTools
	{
		/// <summary>
		/// Display a form containing a listbox for selecting a value
		/// </summary>
		ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, string preselected_item, out string selected_item, string? list_tooltip = null, IntPtr? owner_handle = null);

		/// <summary>
		/// Display a form containing a listbox for selecting multiple values
		/// </summary>
		ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items, string? list_tooltip = null, IntPtr? owner_handle = null);

		/// <summary>
		/// Display a form containing a listbox for selecting multiple values, by index (order selected/lexical)
		/// </summary>
		ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices, string? list_tooltip = null, IntPtr? owner_handle = null);

		/// <summary>
		/// x64 version of mbCustomDisplay.  Now supports buttons!
		/// </summary>
		int ShowCustomMessageBox(string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons, CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, IntPtr? owner_handle = null);

		/// <summary>
		/// Show input dialog
		/// </summary>
		ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value, string dialog_caption, IntPtr owner_handle);
		}
}
