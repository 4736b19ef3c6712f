/*
 * Declares the form helpers a connector can call to ask the user something: pick from a list,
 * answer a custom message box, or type a value. The list and input methods return an ActionResult
 * and pass the user's choice back through an out parameter, while the message box returns an int.
 */
using System.Windows;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;
using System;

namespace PriraTor.Connectors.Sdk.UI
{
	/// <summary>
	/// Tools for working with forms.
	/// </summary>
	public interface IFormTools
	{
		ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, string preselected_item, out string selected_item, string? list_tooltip = null, IntPtr? owner_handle = null);

		ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items, string? list_tooltip = null, IntPtr? owner_handle = null);

		/// <summary>
		/// In this variant, preselection and the result are positions in available_items rather
		/// than item text, so the caller does not depend on matching strings.
		/// </summary>
		ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices, string? list_tooltip = null, IntPtr? owner_handle = null);

		int ShowCustomMessageBox(string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons, CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, IntPtr? owner_handle = null);

		ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value, string dialog_caption, IntPtr owner_handle);
	}

	/// <summary>
	/// The available icons for a custom message box.
	/// </summary>
	public enum CustomMessageBoxIcons
	{
		/// <summary>
		/// DefaultIcon is -1, which is not a MessageBoxIcon member. The other members reuse the
		/// Windows Forms MessageBoxIcon numbers, so a cast between the two enums keeps the icon.
		/// </summary>
		DefaultIcon = -1,
		CriticalIcon = (int)System.Windows.Forms.MessageBoxIcon.Error,
		QuestionIcon = (int)System.Windows.Forms.MessageBoxIcon.Question,
		ExclamationIcon = (int)System.Windows.Forms.MessageBoxIcon.Warning,
		InformationIcon = (int)System.Windows.Forms.MessageBoxIcon.Information,
	}
}
