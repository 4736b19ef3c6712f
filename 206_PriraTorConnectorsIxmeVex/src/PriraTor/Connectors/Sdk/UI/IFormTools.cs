/*
 * Declares the interaction methods. Three list-choice overloads differ in selecting one string,
 * several strings or indices. A custom message box returns a button number, and an input box
 * returns typed text.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
///     Defines the set of methods supplied to a client action by the Connector SDK framework for the purpose of interacting
///     with the user at the client scanning computer.
/// </summary>
public interface IFormTools
{
    /// <summary>
    /// Single-select by value; the chosen string comes back through the out parameter.
    /// </summary>
    ActionResult ShowChooseFromListForm(
        string form_caption,
        string frame_caption,
        IEnumerable<string> available_items,
        string preselected_item,
        out string selected_item,
        string? list_tooltip = null,
        IntPtr? owner_handle = null);

    /// <summary>
    /// Preselection and result are strings, so items with duplicate text cannot be told apart; the
    /// index overload below avoids that.
    /// </summary>
    ActionResult ShowChooseFromListForm(
        string form_caption,
        string frame_caption,
        IEnumerable<string> available_items,
        IEnumerable<string>? preselected_items,
        bool allow_multiselect,
        out IEnumerable<string> selected_items,
        string? list_tooltip = null,
        IntPtr? owner_handle = null);

    /// <summary>
    /// Index form: preselected and selected indices refer to positions in available_items.
    /// </summary>
    ActionResult ShowChooseFromListForm(
        string form_caption,
        string frame_caption,
        IEnumerable<string> available_items,
        IEnumerable<int>? preselected_indices,
        bool allow_multiselect,
        out IEnumerable<int> selected_indices,
        string? list_tooltip = null,
        IntPtr? owner_handle = null);

    /// <summary>
    /// Unlike the other methods, it returns an int rather than an ActionResult.
    /// </summary>
    int ShowCustomMessageBox(
        string dialog_caption,
        string prompt_text,
        IEnumerable<CustomMessageBoxButton> buttons,
        CustomMessageBoxIcons icon_image,
        int default_button = -1,
        int cancel_button = -1,
        IntPtr? owner_handle = null);

    ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value,
        string? dialog_caption, IntPtr owner_handle);
}
