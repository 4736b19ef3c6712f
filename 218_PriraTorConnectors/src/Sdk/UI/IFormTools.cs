using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// Common form controls (can be accessed from IContext)
    /// </summary>
	public interface IFormTools
	{
		/// <summary>
        /// Show a choose from list form
        /// </summary>
        /// <param name="form_caption">form caption</param>
        /// <param name="frame_caption">frame caption</param>
        /// <param name="available_items">items to show in choose from list</param>
        /// <param name="selected_item">selected item from choose from list</param>
        /// <param name="list_tooltip">optional tooltip for the list</param>
        /// <param name="owner_handle">owner window handle (set to null to not use an owner)</param>
        /// <returns><see cref="ActionResult"/></returns>
        ActionResult ShowChooseFromListForm(
            string form_caption,
            string frame_caption,
            IEnumerable<string> available_items,
            string preselected_item,
            out string selected_item,
            string list_tooltip = null,
            nint? owner_handle = null);

        /// <summary>
        /// Show single or multi-select choose from list form
        /// </summary>
        /// <param name="form_caption">form caption</param>
        /// <param name="frame_caption">frame caption</param>
        /// <param name="available_items">items to show in choose from list</param>
        /// <param name="preselected_items">items must be pre-selected</param>
        /// <param name="allow_multiselect">allows multiple items to be selected</param>
        /// <param name="selected_items">selected items from the choose from list</param>
        /// <param name="list_tooltip">optional tooltip for the list</param>
        /// <param name="owner_handle">owner window handle. Pass null to not use an owner</param>
        /// <returns><see cref="ActionResult"/></returns>
        ActionResult ShowChooseFromListForm(
            string form_caption,
            string frame_caption,
            IEnumerable<string> available_items,
            IEnumerable<string> preselected_items,
            bool allow_multiselect,
            out IEnumerable<string> selected_items,
            string list_tooltip = null,
            nint? owner_handle = null);

        /// <summary>
        /// Show single or multi-select choose from list form
        /// </summary>
        /// <param name="form_caption">form caption</param>
        /// <param name="frame_caption">frame caption</param>
        /// <param name="available_items">items to show in choose from list</param>
        /// <param name="preselected_indices">items must be pre-selected</param>
        /// <param name="allow_multiselect">allows multiple items to be selected</param>
        /// <param name="selected_indices">selected items from list from the choose from list</param>
        /// <param name="list_tooltip">optional tooltip for the list</param>
        /// <param name="owner_handle">owner window handle. Pass null to not use an owner</param>
        /// <returns><see cref="ActionResult"/></returns>
        ActionResult ShowChooseFromListForm(
            string form_caption,
            string frame_caption,
            IEnumerable<string> available_items,
            IEnumerable<int> preselected_indices,
            bool allow_multiselect,
            out IEnumerable<int> selected_indices,
            string list_tooltip = null,
            nint? owner_handle = null);

        /// <summary>
        /// Show a custom message box
        /// </summary>
        /// <param name="dialog_caption">dialog message title</param>
        /// <param name="prompt_text">prompt text</param>
        /// <param name="buttons">dialog buttons to display</param>
        /// <param name="icon_image">icon to display</param>
        /// <param name="default_button">button to set as default (i.e. when user presses enter key)</param>
        /// <param name="cancel_button">button to set as the cancel button (i.e. when the user presses the Esc key)</param>
        /// <param name="owner_handle">owner window handle. Pass null to not use an owner</param>
        /// <returns></returns>
        int ShowCustomMessageBox(string dialog_caption, string prompt_text, IEnumerable<CustomMessageBoxButton> buttons,
            CustomMessageBoxIcons icon_image, int default_button = -1, int cancel_button = -1, nint? owner_handle = null);


        /// <summary>
        /// Show the InputBox dialog, you can set a default value and specify a title for the dialog
        /// </summary>
        /// <param name="prompt_text">user prompt</param>
        /// <param name="default_value">the default value (if any) to show in the InputBox</param>
        /// <param name="input_value">returns the value input by the user</param>
        /// <param name="dialog_caption">title for the dialog to show focus</param>
        /// <param name="owner_handle">window handle for the owner window</param>
        /// <returns><see cref="ActionResult"/></returns>
        ActionResult ShowInputBoxDialog(string prompt_text, string default_value, out string input_value,
            string dialog_caption, nint owner_handle);
    }
}
