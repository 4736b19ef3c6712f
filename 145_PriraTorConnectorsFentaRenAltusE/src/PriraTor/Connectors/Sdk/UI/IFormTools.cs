/*
 * Declares dialog helpers for choosing one or several strings from a list, showing a custom
 * message box and prompting for text. The list and input dialogs return an ActionResult with the
 * user's choice in out parameters, while the message box returns an int. Each method takes an
 * owner window handle, which is optional everywhere except the input box.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI;

public interface IFormTools
{
    /// <summary>
    /// Single choice by value, where preselected_item and selected_item are strings from
    /// available_items.
    /// </summary>
    ActionResult ShowChooseFromListForm(string form_caption,
                                               string frame_caption, 
                                               IEnumerable<string> available_items, 
                                               string preselected_item, 
                                               out string selected_item, 
                                               string list_tooltip = null,
                                               nint? owner_handle = null);
    
    /// <summary>
    /// Choice by value, with allow_multiselect controlling whether more than one item can be
    /// chosen.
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
    /// Same as the overload above but by position, so duplicate strings in available_items stay
    /// distinguishable.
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
    /// default_button and cancel_button default to -1.
    /// </summary>
    int ShowCustomMessageBox(string dialog_caption, 
                             string prompt_text, 
                             IEnumerable<CustomMessageBoxButton> buttons, 
                             CustomMessageBoxIcons icon_image,
                             int default_button = -1, 
                             int cancel_button = -1,
                             nint? owner_handle = null);

    /// <summary>
    /// owner_handle is required here, unlike the nullable handle on the other methods.
    /// </summary>
    ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value,
                                           string dialog_caption, nint owner_handle);
}

/// <summary>
/// The icon values are spaced 0x10 apart, matching the Win32 MessageBox icon flags, and DefaultIcon
/// is -1, which lies outside that set.
/// </summary>
public enum CustomMessageBoxIcons
{
    DefaultIcon = -1,
    CriticalIcon = 0x10,
    QuestionIcon = 0x20,
    ExclamationIcon = 0x30,
    InformationIcon = 0x40
}
