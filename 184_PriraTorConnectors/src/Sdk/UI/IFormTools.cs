/*
 * Declares the list picker, message box and input box helpers that connector code calls to ask the
 * user something. The three list pickers share caption, tooltip and owner parameters. They differ
 * only in whether choices travel as strings or as indices, and in whether more than one item may
 * be picked. Each picker hands the choice back through an out parameter alongside an ActionResult.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI;

public interface IFormTools
{
    /// <summary>
    /// Single selection: the pick comes back as one string, and preselected_item names an entry by
    /// its text.
    /// </summary>
    ActionResult ShowChooseFromListForm(string form_caption,
                                        string frame_caption,
                                        IEnumerable<string> available_items,
                                        string preselected_item,
                                        out string selected_item,
                                        string list_tooltip = null,
                                        nint? owner_handle = null);

    ActionResult ShowChooseFromListForm(string form_caption,
                                        string frame_caption,
                                        IEnumerable<string> available_items,
                                        IEnumerable<string> preselected_items,
                                        bool allow_multiselect,
                                        out IEnumerable<string> selected_items,
                                        string list_tooltip = null,
                                        nint? owner_handle = null);

    /// <summary>
    /// Works with positions in available_items instead of text, which keeps entries with equal text
    /// distinct.
    /// </summary>
    ActionResult ShowChooseFromListForm(string form_caption,
                                        string frame_caption,
                                        IEnumerable<string> available_items,
                                        IEnumerable<int> preselected_indices,
                                        bool allow_multiselect,
                                        out IEnumerable<int> selected_indices,
                                        string list_tooltip = null,
                                        nint? owner_handle = null);

    /// <summary>
    /// Returns an int rather than an ActionResult, so the caller reads the outcome from that
    /// number.
    /// </summary>
    int ShowCustomMessageBox(string dialog_caption,
                             string prompt_text,
                             IEnumerable<CustomMessageBoxButton> buttons,
                             CustomMessageBoxIcons icon_image,
                             int default_button = -1,
                             int cancel_button = -1,
                             nint? owner_handle = null);
    
    /// <summary>
    /// Unlike the pickers, owner_handle here is required and not nullable, and the caption comes
    /// after the out parameter.
    /// </summary>
    ActionResult ShowInputBoxDialog(string prompt_text,
                                    string default_value,
                                    out string input_value,
                                    string dialog_caption,
                                    nint owner_handle);
}
