/*
 * Shows simple modal forms: picking one or more strings from a list, a message box with custom
 * buttons, and a single-line input prompt. The three list overloads differ in how the selection
 * goes in and comes out: as one string, as several strings, or as indices. Selections and typed
 * input come back through out parameters, alongside an ActionResult, or an int for the message
 * box. The owner handle is optional everywhere except the input box, whose owner_handle has no
 * default.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    public interface IFormTools
    {
        ActionResult ShowChooseFromListForm(
            string                                form_caption,
            string                                frame_caption,
            IEnumerable<string>                   available_items,
            string?                               preselected_item,
            out string?                           selected_item,
            string?                               list_tooltip = null,
            nint?                                 owner_handle = null
            );

        /// <summary>
        /// allow_multiselect sets whether more than one item may be picked, and the selection comes
        /// back as a sequence of strings through selected_items.
        /// </summary>
        ActionResult ShowChooseFromListForm(
            string                                form_caption,
            string                                frame_caption,
            IEnumerable<string>                   available_items,
            IEnumerable<string>                   preselected_items,
            bool                                  allow_multiselect,
            out IEnumerable<string>               selected_items,
            string?                               list_tooltip = null,
            nint?                                 owner_handle = null
            );

        ActionResult ShowChooseFromListForm(
            string                                form_caption,
            string                                frame_caption,
            IEnumerable<string>                   available_items,
            IEnumerable<int>                      preselected_indices,
            bool                                  allow_multiselect,
            out IEnumerable<int>                  selected_indices,
            string?                               list_tooltip = null,
            nint?                                 owner_handle = null
            );

        /// <summary>
        /// default_button and cancel_button are -1 unless given, and this method returns an int
        /// rather than an ActionResult.
        /// </summary>
        int ShowCustomMessageBox(
            string                                       dialog_caption,
            string                                       prompt_text,
            IEnumerable<CustomMessageBoxButton>          buttons,
            CustomMessageBoxIcons                        icon_image,
            int                                          default_button = -1,
            int                                          cancel_button = -1,
            nint?                                        owner_handle = null
            );

        ActionResult ShowInputBoxDialog(
            string      prompt_text,
            string      default_value,
            out string? input_value,
            string      dialog_caption,
            nint        owner_handle
            );
    }
}
