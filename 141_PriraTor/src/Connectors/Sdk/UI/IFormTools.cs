using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
///     Defines the components of the form tools interface
/// </summary>
public interface IFormTools
{
    /// <summary>
    ///     Shows a prompt with a list of possible choices.
    /// </summary>
    /// <param name="form_caption">The form caption.</param>
    /// <param name="frame_caption">The frame caption</param>
    /// <param name="available_items">The available items</param>
    /// <param name="preselected_item">The preselected item</param>
    /// <param name="selected_item">The selected item.</param>
    /// <param name="list_tooltip">The boolean flag to enable tooltip on list items</param>
    /// <param name="owner_handle">The optional parent window for modal form.</param>
    /// <returns>
    ///     <see cref="ActionResult.Success" /> if user selected an item, <see cref="ActionResult.Cancel" /> if user
    ///     cancelled input, or <see cref="ActionResult.Failure" /> if we couldn't show the prompt dialog, or the dialog failed
    ///     with an error.
    /// </returns>
    ActionResult ShowChooseFromListForm(
        string form_caption, string frame_caption, IEnumerable<string> available_items, string preselected_item,
        out string selected_item, string? list_tooltip = default, nint? owner_handle = default);

    /// <summary>
    ///     Shows a dialog that allows the user to select items from a list
    /// </summary>
    /// <param name="form_caption">The form caption</param>
    /// <param name="frame_caption">The frame caption</param>
    /// <param name="available_items">The available items</param>
    /// <param name="preselected_items">The preselected items</param>
    /// <param name="allow_multiselect">True to allow multiple selection, false to allow/return only one selection</param>
    /// <param name="selected_items">The selected items</param>
    /// <param name="list_tooltip">The boolean flag to enable tooltip on list items</param>
    /// <param name="owner_handle">The optional parent window for modal form</param>
    /// <returns>A result specifying the user input</returns>
    ActionResult ShowChooseFromListForm(
        string form_caption, string frame_caption, IEnumerable<string> available_items,
        IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items,
        string? list_tooltip = default, nint? owner_handle = default);

    /// <summary>
    ///     Shows the choose from list form.
    /// </summary>
    /// <param name="form_caption">The form caption.</param>
    /// <param name="frame_caption">The frame caption.</param>
    /// <param name="available_items">The available items.</param>
    /// <param name="preselected_indices">The preselected items.</param>
    /// <param name="allow_multiselect">if set to <c>true</c> [allow multiselect].</param>
    /// <param name="selected_indices">The selected items.</param>
    /// <param name="list_tooltip">The boolean flag to enable tooltip on list items.</param>
    /// <param name="owner_handle">The optional parent window for modal form.</param>
    /// <returns>A result specifying the user input</returns>
    ActionResult ShowChooseFromListForm(
        string form_caption, string frame_caption, IEnumerable<string> available_items,
        IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices,
        string? list_tooltip = default, nint? owner_handle = default);

    /// <summary>
    ///     Shows a message box
    ///     Note use of custom on this call is to differentiate from .NET
    /// </summary>
    /// <param name="dialog_caption">The dialog caption</param>
    /// <param name="prompt_text">The prompt text</param>
    /// <param name="buttons">The list of buttons to display on the message box</param>
    /// <param name="icon_image">The icons to show next to the dialog</param>
    /// <param name="default_button">The default button index that is selected</param>
    /// <param name="cancel_button">The index of the cancel button</param>
    /// <param name="owner_handle">The owner handle for centrally aligning on parent's pos</param>
    /// <returns>A custom message box result</returns>
    int ShowCustomMessageBox(
        string? dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons,
        CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1,
        nint? owner_handle = default);

    /// <summary>
    /// Shows a modal dialog with an input box
    /// </summary>
    /// <param name="prompt_text">The prompt text</param>
    /// <param name="default_value">The default input value</param>
    /// <param name="input_value">The input value</param>
    /// <param name="dialog_caption">An optional dialog caption</param>
    /// <param name="owner_handle">The optional owner window</param>
    ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value, string? dialog_caption, nint owner_handle);
}
