using System;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// The non-default values equal the Win32 MB_ICON flags, so changing them breaks that match; -1 is
/// outside that set.
/// </summary>
public enum CustomMessageBoxIcons : int {
  DefaultIcon = -1,
  CriticalIcon = 0x00000010,  // MB_ICONERROR
  QuestionIcon = 0x00000020,  // MB_ICONQUESTION
  ExclamationIcon = 0x00000030,  // MB_ICONWARNING
  InformationIcon = 0x00000040  // MB_ICONINFORMATION
}

/// <summary>
/// The index overload of ShowChooseFromListForm avoids ambiguity when available_items holds
/// duplicate text. ShowCustomMessageBox returns an int, and -1 is the default for both
/// default_button and cancel_button.
/// </summary>
public interface IFormTools {

  /// <summary>
  /// Shows a window containing a single selection list allowing one item to be chosen.   
  /// </summary>
  ActionResult ShowChooseFromListForm( string form_caption, string frame_caption, 
    IEnumerable<string> available_items, string preselected_item, out string selected_item, string list_tooltip = null, IntPtr? owner_handle = null );

  /// <summary>
  /// Shows a window containing a single selection list allowing one or more items to be chosen.   
  /// </summary>
  ActionResult ShowChooseFromListForm( string form_caption, string frame_caption, 
    IEnumerable<string> available_items, IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items, string list_tooltip = null, IntPtr? owner_handle = null );

  /// <summary>
  /// Shows a window containing a single selection list allowing one or more items to be chosen.   
  /// </summary>
  ActionResult ShowChooseFromListForm( string form_caption, string frame_caption, 
    IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices, string list_tooltip = null, IntPtr? owner_handle = null );

  /// <summary>
  /// Shows a user-definable window with an arbitrary set of up to 3 buttons.
  /// </summary>
  int ShowCustomMessageBox( string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons,
    CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, IntPtr? owner_handle = null );

  /// <summary>
  /// Shows a window prompting the user to type some text. 
  /// </summary>
  ActionResult ShowInputBoxDialog( string prompt_text, string default_value, out string input_value, string dialog_caption, IntPtr owner_handle );
}
