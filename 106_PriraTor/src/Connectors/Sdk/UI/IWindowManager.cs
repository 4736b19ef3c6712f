using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace PriraTor.Connectors.Sdk.UI
{
    public interface IFormTools
    {
        /// <summary>
        /// <para>Presents a scrollable list of available values.</para>
        /// </summary>
        /// <param name="owner_window">Owner window handle, or void for app main window.</param>
        /// <param name="form_caption">Window caption text.</param>
        /// <param name="frame_caption">Frame caption text.</param>
        /// <param name="available_items">List of available list values.</param>
        /// <param name="preselected_item">Currently selected value.</param>
        /// <param name="list_tooltip">List control tool-tip text.</param>
        /// <param name="selected_item">Selected value (returned).</param>
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, string preselected_item, out string selected_item, string list_tooltip = null, IntPtr? owner_handle = null);

        /// <summary>
        /// <para>Presents a scrollable list of available values.</para>
        /// </summary>
        /// <param name="owner_window">Owner window handle, or void for app main window.</param>
        /// <param name="form_caption">Window caption text.</param>
        /// <param name="frame_caption">Frame caption text.</param>
        /// <param name="available_items">List of available list values.</param>
        /// <param name="preselected_item">Currently selected value.</param>
        /// <param name="list_tooltip">List control tool-tip text.</param>
        /// <param name="selected_item">Selected value (returned).</param>
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items, string list_tooltip = null, IntPtr? owner_handle = null);

        /// <summary>
        /// <para>Presents a scrollable list of available values.</para>
        /// </summary>
        /// <param name="owner_window">Owner window handle, or void for app main window.</param>
        /// <param name="form_caption">Window caption text.</param>
        /// <param name="frame_caption">Frame caption text.</param>
        /// <param name="available_items">List of available list values.</param>
        /// <param name="preselected_item">Currently selected value.</param>
        /// <param name="list_tooltip">List control tool-tip text.</param>
        /// <param name="selected_item">Selected value (returned).</param>
        ActionResult ShowChooseFromListForm(string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect, out IEnumerable<int> selected_indices, string list_tooltip = null, IntPtr? owner_handle = null);

        /// <summary>
        /// <para>Display a custom message box.</para>
        /// </summary>
        int ShowCustomMessageBox(string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons, CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, IntPtr? owner_handle = null);

        /// <summary>
        /// Unlike the other methods, this one requires an owner handle.
        /// </summary>
        ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value, string dialog_caption, IntPtr owner_handle);
    }

    public interface IWindowManager
    {
        /// <summary>
        /// The PositionDialog overloads pair a Form with a Rectangle and a Window with a Rect,
        /// matching each UI toolkit's own type.
        /// </summary>
        void PositionDialog(Form form, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default);
        void PositionDialog(Window window, WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);
        /// <summary>
        /// This overload and the next take the position from a stored setting rather than a
        /// WindowPosition value.
        /// </summary>
        void PositionDialog(Form form, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default);
        void PositionDialog(Window window, ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default);

        /// <summary>
        /// Results follow the toolkit: Forms give a DialogResult, WPF windows a nullable bool.
        /// </summary>
        DialogResult ShowDialog(Form form, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
        bool? ShowDialog(Window window, IntPtr? owner_handle = null, WindowStartupLocation startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        /// <summary>
        /// Falls back to fallback_startup_location when the given position cannot be used.
        /// </summary>
        DialogResult ShowDialog(Form form, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
        bool? ShowDialog(Window window, WindowPosition position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        DialogResult ShowDialog(Form form, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rectangle manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);
        bool? ShowDialog(Window window, ISetting position, IntPtr? owner_handle = null, WindowStartupLocation fallback_startup_location = WindowStartupLocation.CenterOwner, Rect manual_position = default, Func<bool> pre_show_event = null, Func<bool> post_show_event = null);

        /// <summary>
        /// Reads back the current placement so it can be stored and applied with PositionDialog
        /// later.
        /// </summary>
        WindowPosition GetDialogPosition(Form form);
        WindowPosition GetDialogPosition(Window window);
    }
}
