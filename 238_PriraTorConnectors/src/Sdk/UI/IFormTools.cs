using System.Collections.Generic;
using Drawing = System.Drawing;
using Forms = System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;


namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// Defines methods on a form tools object.
    /// </summary>
    public interface IFormTools
    {
        /// <summary>
        /// Displays a standard dialog, allowing the user to select an item from a list of available items.
        /// </summary>
        /// <param name="form_caption">The form caption.</param>
        /// <param name="frame_caption">The frame caption.</param>
        /// <param name="available_items">The available items.</param>
        /// <param name="preselected_item">The preselected item.</param>
        /// <param name="selected_item">The selected item.</param>
        /// <param name="list_tooltip">The list tooltip.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <returns></returns>
        ActionResult ShowChooseFromListForm(string form_caption,
                                            string frame_caption,
                                            IEnumerable<string> available_items,
                                            string preselected_item,
                                            out string selected_item,
                                            string list_tooltip = null,
                                            nint? owner_handle = null);


        /// <summary>
        /// Displays a standard dialog, allowing the user to select one or more items from a list of available items.
        /// </summary>
        /// <param name="form_caption">The form caption.</param>
        /// <param name="frame_caption">The frame caption.</param>
        /// <param name="available_items">The available items.</param>
        /// <param name="preselected_items">The preselected items.</param>
        /// <param name="allow_multiselect">if set to <c>true</c> [allow multiselect].</param>
        /// <param name="selected_items">The selected items.</param>
        /// <param name="list_tooltip">The list tooltip.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <returns></returns>
        ActionResult ShowChooseFromListForm(string form_caption,
                                            string frame_caption,
                                            IEnumerable<string> available_items,
                                            IEnumerable<string> preselected_items,
                                            bool allow_multiselect,
                                            out IEnumerable<string> selected_items,
                                            string list_tooltip = null,
                                            nint? owner_handle = null);

        /// <summary>
        /// Displays a standard dialog, allowing the user to select an item from a list of available items.
        /// </summary>
        /// <param name="form_caption">The form caption.</param>
        /// <param name="frame_caption">The frame caption.</param>
        /// <param name="available_items">The available items.</param>
        /// <param name="preselected_indices">The preselected indices.</param>
        /// <param name="allow_multiselect">if set to <c>true</c> [allow multiselect].</param>
        /// <param name="selected_indices">The selected indices.</param>
        /// <param name="list_tooltip">The list tooltip.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <returns></returns>
        ActionResult ShowChooseFromListForm(string form_caption,
                                            string frame_caption,
                                            IEnumerable<string> available_items,
                                            IEnumerable<int> preselected_indices,
                                            bool allow_multiselect,
                                            out IEnumerable<int> selected_indices,
                                            string list_tooltip = null,
                                            nint? owner_handle = null);


        /// <summary>
        /// Displays a modal message box with arbitrary buttons.
        /// </summary>
        /// <param name="dialog_caption">The dialog caption.</param>
        /// <param name="prompt_text">The prompt text.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="icon_image">The icon image.</param>
        /// <param name="default_button">The default button.</param>
        /// <param name="cancel_button">The cancel button.</param>
        /// <param name="owner_handle">The owner handle.</param>
        int ShowCustomMessageBox(string dialog_caption,
                                 string prompt_text,
                                 IEnumerable<CustomMessageBoxButton> buttons,
                                 CustomMessageBoxIcons icon_image,
                                 int default_button = -1,
                                 int cancel_button = -1,
                                 nint? owner_handle = null);


        /// <summary>
        /// Displays an input box.
        /// </summary>
        /// <param name="prompt_text">The prompt text.</param>
        /// <param name="default_value">The default value.</param>
        /// <param name="input_value">The input value.</param>
        /// <param name="dialog_caption">The dialog caption.</param>
        /// <param name="owner_handle">The owner handle.</param>
        /// <returns></returns>
        ActionResult ShowInputBoxDialog(string prompt_text,
                                        string default_value,
                                        out string input_value,
                                        string dialog_caption,
                                        nint owner_handle);
    }


    /// <summary>
    /// Provides custom icons to a CustomMessageBox.
    /// </summary>
    /// <remarks>
    /// These correspond to the MessageBoxButtonImage enumerations of 'Critical', 'Question', etc.
    /// The DefaultIcon is -1 in order to ensure we send some valid icon at all times.
    /// </remarks>
    public enum CustomMessageBoxIcons
    {
        /// <summary>
        /// Other values follow the Win32 MB_ICON* codes, where 16, 32, 48 and 64 are the stop,
        /// question, exclamation and information icons; -1 is not one of those codes.
        /// </summary>
        DefaultIcon = -1,
        /// <summary>
        /// Values are spaced by 16 because each is a separate icon code, not a combinable flag.
        /// </summary>
        CriticalIcon = 16,
        QuestionIcon = 32,
        ExclamationIcon = 48,
        InformationIcon = 64
    }
}
