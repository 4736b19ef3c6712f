/*
 * Defines message-box icon codes and a contract for form helpers: list pickers, custom message
 * boxes and input boxes, most of which optionally take an owner window handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI.ListForms;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.UI
{
    public enum CustomMessageBoxIcons
    {
        DefaultIcon = -1,
        CriticalIcon = 16,
        QuestionIcon = 32,
        ExclamationIcon = 48,
        InformationIcon = 64,
    }

    public interface IFormTools
    {
        /// <summary>
        /// The three overloads select a single string, several strings, or items by index;
        /// multiselect is a flag only on the last two.
        /// </summary>
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, string preselected_item, out string selected_item, string list_tooltip = null, IntPtr? owner_handle = null);
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items, string list_tooltip = null, IntPtr? owner_handle = null);
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices, string list_tooltip = null, IntPtr? owner_handle = null);


        /// <summary>
        /// Returns an int, which KfiBrowseProvider treats as the zero-based index of the clicked
        /// button; default_button and cancel_button are indices into buttons, and both default to
        /// -1.
        /// </summary>
        int ShowCustomMessageBox(string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons, CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, IntPtr? owner_handle = null);
        ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value, string dialog_caption, IntPtr owner_handle);
    }
}
