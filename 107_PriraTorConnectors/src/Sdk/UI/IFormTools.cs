/*
 * Declares the connector's standard dialogs: choosing from a list, a custom message box and an
 * input box. Each list chooser returns an ActionResult and hands the choice back through out
 * parameters. Every member except ShowInputBoxDialog takes an optional owner handle.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI;

public interface IFormTools
{
  /// <summary>
  /// Single choice: both the preselection and the result are item strings.
  /// </summary>
  ActionResult ShowChooseFromListForm(string form_caption,
                            string frame_caption,
                            IEnumerable<string> available_items,
                            string preselected_item,
                            out string selected_item,
                            string list_tooltip = null,
                            nint? owner_handle = null);

  /// <summary>
  /// Chooses by item text; allow_multiselect decides whether more than one item may come back.
  /// </summary>
  ActionResult ShowChooseFromListForm(string form_caption,
                            string frame_caption,
                            IEnumerable<string> available_items,
                            IEnumerable<string> preselected_items,
                            bool allow_multiselect,
                            out IEnumerable<string> selected_items,
                            string list_tooltip = null,
                            nint? owner_handle = null);

  /// <summary>
  /// Works like the text overload but preselects and returns positions in available_items.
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
  /// Returns an int instead of an ActionResult; default_button and cancel_button both default to
  /// -1.
  /// </summary>
  int ShowCustomMessageBox(string dialog_caption,
                            string prompt_text,
                            IEnumerable<CustomMessageBoxButton> buttons,
                            CustomMessageBoxIcons icon_image,
                            int default_button = -1,
                            int cancel_button = -1,
                            nint? owner_handle = null);

  ActionResult ShowInputBoxDialog(string prompt_text,
                            string default_value,
                            out string input_value,
                            string dialog_caption,
                            nint owner_handle);
}
