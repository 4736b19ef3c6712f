using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// Modal pickers, message boxes and input boxes; each returns the result and passes the user's
/// choice out.
/// </summary>
public interface IFormTools
{
  /// <summary>
  /// Displays a dialog form to choose a single item from a list available items
  /// </summary>
  /// <param name="form_caption">Dialog Box Caption</param>
  /// <param name="frame_caption">GroupBox Caption</param>
  /// <param name="available_items">A list of the available items</param>
  /// <param name="preselected_item">The chosen item, if no item was chosen then it should be the same as the preselected item</param>
  /// <param name="selected_item">Optional: The chosen item, if no item was chosen then it should be the same as the preselected item</param>
  /// <param name="list_tooltip">If Defined: A tooltip to place over the list on the dialog window</param>
  /// <param name="owner_handle">Handle of the Owner Window</param>
  /// <returns>Action Result</returns>
  ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, string preselected_item, out string selected_item, string? list_tooltip = null, IntPtr? owner_handle = null);
  
  /// <summary>
  /// Displays a dialog form to choose a multiple items from a list available items
  /// </summary>
  /// <param name="form_caption">Dialog Box Caption</param>
  /// <param name="frame_caption">GroupBox Caption</param>
  /// <param name="available_items">List of the available items</param>
  /// <param name="preselected_items">A (multi-)list of the selected items</param>
  /// <param name="allow_multiselect">Whether to allow multiple selections or not</param>
  /// <param name="selected_items">Optional: The chosen item, if no item was chosen then it should be the same as the preselected item</param>
  /// <param name="list_tooltip">If Defined: A tooltip to place over the list on the dialog window</param>
  /// <param name="owner_handle">Handle of the Owner Window</param>
  /// <returns>Action Result</returns>
  ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<string>? preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items, string list_tooltip = null, IntPtr? owner_handle = null);
  
  /// <summary>
  /// Displays a dialog form to choose a multiple items from a list available items
  /// </summary>
  /// <param name="form_caption">Dialog Box Caption</param>
  /// <param name="frame_caption">GroupBox Caption</param>
  /// <param name="available_items">List of the available items</param>
  /// <param name="preselected_indices">List of the preselected items by their zero-index ordered index</param>
  /// <param name="allow_multiselect">Whether to allow multiple selections or not</param>
  /// <param name="selected_indices">Optional: The chosen item, if no item was chosen then it should be the same as the preselected item</param>
  /// <param name="list_tooltip">If Defined: A tooltip to place over the list on the dialog window</param>
  /// <param name="owner_handle">Handle of the Owner Window</param>
  /// <returns>Action Result</returns>
  ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<int>? preselected_indices, bool allow_multiselect, out IEnumerable<int>? selected_indices, string list_tooltip = null, IntPtr? owner_handle = null);

  /// <summary>
  /// Displays a (beta) custom message box, providing more flexible dialog buttons
  /// </summary>
  /// <param name="dialog_caption">Window Caption</param>
  /// <param name="prompt_text">Prompt to display on-screen</param>
  /// <param name="buttons">Buttons to display, order is left-to-right</param>
  /// <param name="icon_image">Icon to display, default to none</param>
  /// <param name="default_button">Command Button to select by default</param>
  /// <param name="cancel_button">Command Button to use when user cancels using the Escape key</param>
  /// <param name="owner_handle">Handle of the Owner Window</param>
  /// <returns>The response Command Button ActionStatus</returns>
  int ShowCustomMessageBox(string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons, CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, IntPtr? owner_handle = null);
  
  /// <summary>
  /// Shows an simple input box and passes out the provide input string
  /// </summary>
  /// <param name="prompt_text">Prompt Text</param>
  /// <param name="default_value">Default Value</param>
  /// <param name="input_value">The output string from the input box</param>
  /// <param name="dialog_caption">Dialog Caption</param>
  /// <param name="owner_handle">Handle to the owner window</param>
  /// <returns>ActionStatus</returns>
  ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value, string dialog_caption, IntPtr owner_handle);
}
