using PriraTor.Connectors.Sdk.Client;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// Helpers for modal list, message and input dialogs. The list and input forms report the
    /// outcome as an ActionResult.
    /// </summary>
    public interface IFormTools
    {
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, string preselected_item, out string selected_item, string list_tooltip = null, IntPtr? owner_handle = null);

        /// <summary>
        /// Selection by item text; preselected_items should match entries in available_items.
        /// </summary>
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items, string list_tooltip = null, IntPtr? owner_handle = null);

        /// <summary>
        /// Selection by zero-based position in available_items, which avoids ambiguity when items
        /// share the same text.
        /// </summary>
        /// <remarks>Preferred when the preselection is given as null and the result as out var (the callers then index by position).</remarks>
        [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices, string list_tooltip = null, IntPtr? owner_handle = null);

        /// <summary>
        /// Display a custom <see cref="MessageBox"/>.
        /// NOTE: The mouse cursor is reset back to the window on showing.
        /// </summary>
        int ShowCustomMessageBox(string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons, CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, IntPtr? owner_handle = null);

        ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value, string dialog_caption, IntPtr owner_handle);
    }
}
