using PriraTor.Connectors.Sdk.Client;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// Shared dialogs for choosing from a list, showing a message box and entering text. Each returns
/// the user choice either through an out parameter or as a button mask. In the list overloads,
/// preselection and the result can be given as item text or as zero-based indices. Multiple
/// selection only applies where allow_multiselect is true. The first overload returns a single
/// item, so multi-select does not apply to it. When owner_handle is null, no owner is given. A
/// default_button or cancel_button of -1 falls back to the documented defaults. The message box
/// accepts at most four buttons, and each button must have its own reserved value.
/// </summary>
public interface IFormTools
{
    /// <summary>
    /// Shows a dialog where the user may select zero or more options from a list.
    /// </summary>
    public ActionResult ShowChooseFromListForm (string form_caption, string frame_caption, IEnumerable<string> available_items, string preselected_item, out string selected_item, string list_tooltip = null, nint? owner_handle = null);

    /// <summary>
    /// Shows a dialog where the user may select zero or more options from a list.
    /// </summary>
    public ActionResult ShowChooseFromListForm (string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items, string list_tooltip = null, nint? owner_handle = null);

    /// <summary>
    /// Shows a dialog where the user may select zero or more options from a list.
    /// </summary>
    public ActionResult ShowChooseFromListForm (string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices, string list_tooltip = null, nint? owner_handle = null);

    /// <summary>
    /// Shows a message box and returns the mask of the selected button
    /// </summary>
    /// <param name="dialog_caption">The text to show in the caption of the dialog</param>
    /// <param name="prompt_text">The text to show in the dialog</param>
    /// <param name="buttons">The buttons to display in the dialog</param>
    /// <param name="icon_image">Indicates the icon image to display in the dialog</param>
    /// <param name="default_button">The button to use as the default. If not specified then the first button is the default</param>
    /// <param name="cancel_button">The button to use as the cancel. This is the button that is returned if the user cancels the dialog</param>
    /// <param name="owner_handle">
    /// Indicates the handle of the window that is the parent to the dialog.
    /// Specify IntPtr.Zero to use the current process window as the parent.
    /// </param>
    /// <exception cref="ArgumentNullException">Thrown when buttons is a null reference</exception>
    /// <exception cref="ArgumentOutOfRangeException">Thrown when more than 4 buttons are specified</exception>
    /// <exception cref="ArgumentException">Thrown when two or more buttons have the same reserved value</exception>
    public int ShowCustomMessageBox (string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons,
        CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, nint? owner_handle = null);

    /// <summary>
    /// Shows an input box and returns the user input
    /// </summary>
    /// <param name="prompt_text">The text to show in the dialog</param>
    /// <param name="default_value">The content to use as the default input</param>
    /// <param name="input_value">Receives the text entered by the user</param>
    /// <param name="dialog_caption">The text to show in the caption of the dialog. If not specified the application name is used</param>
    /// <param name="owner_handle">
    /// Indicates the handle of the window that is the parent to the dialog.
    /// </param>
    public ActionResult ShowInputBoxDialog (string prompt_text, string default_value, out string input_value, string dialog_caption, nint owner_handle);
}
