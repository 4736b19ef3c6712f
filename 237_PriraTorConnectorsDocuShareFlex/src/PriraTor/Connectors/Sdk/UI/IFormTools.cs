/*
 * Declares desktop UI services: a choose-from-list form in single-string, multi-string and
 * index-based forms, a custom message box returning an int, and an input box. Each of these can be
 * parented to an owner window handle. CustomMessageBoxIcons maps its icon choices onto Windows
 * Forms MessageBoxIcon values, with -1 for the default icon. IDialog describes a modal window with
 * geometry, state, resize permission and load and close callbacks; it is shown against an owner
 * handle and can also be exposed as an IWin32Window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI;

public interface IFormTools
{
    ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items,string preselected_item, out string selected_item, string list_tooltip = null, nint? owner_handle = null);

    ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items,
        IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items,string list_tooltip = null, nint? owner_handle = null);

    /// <summary>
    /// Reports choices by position in available_items, which keeps duplicate strings apart where
    /// the string overloads cannot.
    /// </summary>
    ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items,
        IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices, string list_tooltip = null, nint? owner_handle = null);        

    int ShowCustomMessageBox(string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons, CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, nint? owner_handle = null);
        
    /// <summary>
    /// Unlike the other members, this one requires an owner handle.
    /// </summary>
    ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value, string dialog_caption, nint owner_handle);
}

public enum CustomMessageBoxIcons
{
    DefaultIcon = -1,
    /// <summary>
    /// The values match MessageBoxIcon, so a plain cast converts an icon back for Windows Forms
    /// calls.
    /// </summary>
    CriticalIcon = (int)MessageBoxIcon.Error,
    QuestionIcon = (int)MessageBoxIcon.Question,
    ExclamationIcon = (int)MessageBoxIcon.Warning,
    InformationIcon = (int)MessageBoxIcon.Information
}

internal interface IDialog
{
    System.Windows.Rect WindowRect { get; set; }
    WindowState WindowState { get; set; }
    WindowStartupLocation StartupLocation { get; set; }
    bool AllowResize { get; }
    object ShowDialog( nint owner_handle );
    System.Windows.Forms.IWin32Window AsWin32Window();
    Action LoadCallback { get; set; }
    Action CloseCallback { get; set; }
}
