/*
 * Declares the prompts a connector can show the user. Three overloads pick entries from a list:
 * one by text, several by text, or several by index. A message box takes caller-defined buttons
 * and an icon, and a text box takes a free-text answer. The list and input prompts return an
 * ActionResult and hand the choice back through an out parameter, while the message box returns an
 * int.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
	public interface IFormTools
	{
		ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, string preselected_item,
			out string selected_item, string list_tooltip = null, IntPtr? owner_handle = null);

		ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items,
			IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items, string list_tooltip = null, IntPtr? owner_handle = null);

		ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items,
			IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices, string list_tooltip = null, IntPtr? owner_handle = null);

		int ShowCustomMessageBox(string dialog_caption, string prompt_text,
			IEnumerable<CustomMessageBoxButton> buttons,
			CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, IntPtr? owner_handle = null);

		ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value, string dialog_caption, IntPtr owner_handle);
	}
}
