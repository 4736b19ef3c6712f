/*
 * Declares the icon choices and a set of modal helpers. These cover choosing from a list by value
 * or by index, a message box with custom buttons, and an input box.
 */
using PriraTor.Connectors.Sdk.Client;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// Icon choice for ShowCustomMessageBox. DefaultIcon is -1 and the other members carry fixed
    /// explicit values.
    /// </summary>
    public enum CustomMessageBoxIcons
    {
        DefaultIcon = -1,
        CriticalIcon = 0x10,
        QuestionIcon = 0x20,
        ExclamationIcon = 0x30,
        InformationIcon = 0x40,
    }

    /// <summary>
    /// FormTools
    /// </summary>
    public interface IFormTools
    {
        /// <summary>
        /// Single selection: preselected_item marks the initial entry, and the choice comes back
        /// through selected_item.
        /// </summary>
        ActionResult ShowChooseFromListForm(
            string form_caption, string frame_caption,
            IEnumerable<string> available_items, string preselected_item, out string selected_item,
            string list_tooltip = null, IntPtr? owner_handle = null);

        /// <summary>
        /// Selection by value, where allow_multiselect decides whether several strings may come
        /// back in selected_items.
        /// </summary>
        ActionResult ShowChooseFromListForm(
            string form_caption, string frame_caption,
            IEnumerable<string> available_items, IEnumerable<string> preselected_items, 
            bool allow_multiselect, out IEnumerable<string> selected_items,
            string list_tooltip = null, IntPtr? owner_handle = null);

        /// <summary>
        /// Same as the value overload, but preselection and results are positions in
        /// available_items.
        /// </summary>
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption,
            IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices,
            string list_tooltip = null, IntPtr? owner_handle = null);

        /// <summary>
        /// A custom version of MessageBox that provides for 3 buttons with custom text therein
        /// </summary>
        /// <param name="owner_handle"></param>
        /// <param name="dialog_caption"></param>
        /// <param name="prompt_text"></param>
        /// <param name="buttons"></param>
        /// <param name="icon_image"></param>
        /// <param name="default_button"></param>
        /// <param name="cancel_button"></param>
        /// <returns></returns>
        int ShowCustomMessageBox(string dialog_caption, string prompt_text,
            IEnumerable<CustomMessageBoxButton> buttons, CustomMessageBoxIcons icon_image, int default_button = -1,
            int cancel_button = -1, IntPtr? owner_handle = null);

        /// <summary>
        /// Unlike the other methods, owner_handle is required here, and the typed text comes back
        /// through input_value.
        /// </summary>
        ActionResult ShowInputBoxDialog(string prompt_text, string default_value,
            out string input_value, string dialog_caption,
            IntPtr owner_handle);
    }
}
