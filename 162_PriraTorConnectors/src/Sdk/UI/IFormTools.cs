/*
 * Declares modal helpers for picking from a list, showing a message box with custom buttons and
 * asking for text input, each of which can be parented to an owner window handle.
 */
using System;
using System.Collections.Generic;

using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    public interface IFormTools
    {
        /// <summary>
        /// Single-choice overload: the pick comes back through selected_item, and the outcome comes
        /// back as the ActionResult.
        /// </summary>
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, string preselected_item, out string selected_item, string list_tooltip = null, IntPtr? owner_handle = default);

        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items, string list_tooltip = null, IntPtr? owner_handle = default);

        /// <summary>
        /// Works like the string overload but uses positions within available_items, so both the
        /// preselection and the result are indices rather than display text.
        /// </summary>
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices, string list_tooltip = null, IntPtr? owner_handle = default);

        /// <summary>
        /// Returns a plain int rather than an ActionResult, and default_button and cancel_button
        /// default to -1.
        /// </summary>
        int ShowCustomMessageBox(string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons, CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, IntPtr? owner_handle = null);

        ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value, string dialog_caption, IntPtr owner_handle);
    }

    public enum CustomMessageBoxIcons
    {
        DefaultIcon = -1,
        CriticalIcon = 0x10,
        QuestionIcon = 0x20,
        ExclamationIcon = 0x30,
        InformationIcon = 0x40
    }
}
