/*
 * Declares modal UI helpers: pick-lists, custom message boxes and an input box. Each takes
 * captions and an owner window handle, which is optional except for the input box.
 */
using PriraTor.Connectors.Sdk.Client;
using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.UI;

public interface IFormTools
{
    ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, string preselected_item, out string selected_item, string? list_tooltip = null, nint? owner_handle = null);

    /// <summary>
    /// The multi-item overloads select by item text here, or by position in the next overload, and
    /// allow_multiselect governs whether more than one entry may come back.
    /// </summary>
    ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items, string? list_tooltip = null, nint? owner_handle = null);

    ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices, string? list_tooltip = null, nint? owner_handle = null);

    /// <summary>
    /// Unlike the others, this returns a plain int instead of an ActionResult, and default_button
    /// and cancel_button fall back to -1 when not given.
    /// </summary>
    int ShowCustomMessageBox(string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons, CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, nint? owner_handle = null);

    ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value, string dialog_caption, nint owner_handle);
}
