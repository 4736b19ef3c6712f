using PriraTor.Connectors.Sdk.Client;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// Provides common winforms tools.
    /// </summary>
    public interface IFormTools
    {
        /// <summary>
        ///     Prefabricated helper method to show a Single-selection form of a list of items.
        /// </summary>
        /// <param name="form_caption">Title of the modal form</param>
        /// <param name="frame_caption">Title of the list frame on the modal form</param>
        /// <param name="available_items">Items in the list widget to choose from</param>
        /// <param name="preselected_item">The item which should be selected when the form is displayed</param>
        /// <param name="selected_item">The item selected by the user on form close, if OK is pressed</param>
        /// <param name="owner_handle">(Optional) handle to the owning window</param>
        /// <param name="list_tooltip">(Optional) tooltip for the list</param>
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption,
            IEnumerable<string> available_items, string preselected_item, out string selected_item,
            string list_tooltip = null, IntPtr? owner_handle = null);
        
        /// <summary>
        ///     Prefabricated helper method to show a Multi or Single-selection form of a list of items.
        /// </summary>
        /// <param name="form_caption">Title of the modal form</param>
        /// <param name="frame_caption">Title of the list frame on the modal form</param>
        /// <param name="available_items">Items in the list widget to choose from</param>
        /// <param name="preselected_items">The items which should be selected when the form is displayed</param>
        /// <param name="allow_multiselect">False for single selection, true for multiple</param>
        /// <param name="selected_items">The items selected by the user on form close, if OK is pressed</param>
        /// <param name="list_tooltip">(Optional) tooltip for the list</param>
        /// <param name="owner_handle">(Optional) handle to the owning window</param>
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption,
            IEnumerable<string> available_items, IEnumerable<string> preselected_items, bool allow_multiselect,
            out IEnumerable<string> selected_items, string list_tooltip = null, IntPtr? owner_handle = null);

        /// <summary>
        ///     Prefabricated helper method to show a Multi or Single-selection form of a list of items.
        ///     via an enumerable sequence of zero-indexed integer values.
        /// </summary>
        /// <param name="form_caption">Title of the modal form</param>
        /// <param name="frame_caption">Title of the list frame on the modal form</param>
        /// <param name="available_items">Items in the list widget to choose from</param>
        /// <param name="preselected_indices">Zeroed-indeces of the items to be pre-selected on form presentation</param>
        /// <param name="allow_multiselect">False for single selection, true for multiple</param>
        /// <param name="selected_indices">Zeroed-indeces of the items selected by the user on form close, if OK is pressed</param>
        /// <param name="list_tooltip">(Optional) tooltip for the list</param>
        /// <param name="owner_handle">(Optional) handle to the owning window</param>
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption,
            IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect,
            out IEnumerable<int> selected_indices, string list_tooltip = null, IntPtr? owner_handle = null);

        /// <summary>
        ///     Prefabricated helper method to show a Custom MessageBox.
        /// </summary>
        /// <param name="dialog_caption">Title of the modal form</param>
        /// <param name="prompt_text">Main body text of the message</param>
        /// <param name="buttons">List of buttons to add to the dialog</param>
        /// <param name="icon_image">Icon to be displayed on the message</param>
        /// <param name="default_button">(Optional) Set the default button to be pressed and use its return result if the form is force-closed</param>
        /// <param name="cancel_button">(Optional) Button id representing the "Cancel" button, used for typical Cancel-Button event handlers</param>
        /// <param name="owner_handle">(Optional) Specify the window owning this modal window</param>
        int ShowCustomMessageBox(string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons,
            CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1,
            IntPtr? owner_handle = null);

        /// <summary>
        ///     Prefabricated helper method to show a Custom Input Box Form.
        /// </summary>
        /// <param name="prompt_text">Title of the modal form</param>
        /// <param name="default_value">Text to pre-populate the input box with on form presentation</param>
        /// <param name="input_value">Final value to return if the form is closed via the OK button</param>
        /// <param name="dialog_caption">Text label for the form itself</param>
        /// <param name="owner_handle">Specify the window owning this modal window</param>
        ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value,
            string dialog_caption, IntPtr owner_handle);
    }
}
