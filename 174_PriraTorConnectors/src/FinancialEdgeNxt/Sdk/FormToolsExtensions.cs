using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.FinancialEdgeNxt
{
    /// <summary>
    /// Missing from the shipped part: form calls in the parameter names this connector gives them; each hands on to the
    /// SDK UI's IFormTools / IWindowManager member (in the connector's namespace, as SettingsExtensions).
    /// </summary>
    internal static class FormToolsExtensions
    {
        /// <summary>A multi-select choice: the preselected names (chosen_names), the owner window (owner).</summary>
        public static ActionResult ShowChooseFromListForm(this IFormTools form_tools, string form_caption, string frame_caption, IEnumerable<string> available_items,
            IEnumerable<string> chosen_names, bool multiple_select, out IEnumerable<string> selected_items, IntPtr? owner = null)
            => form_tools.ShowChooseFromListForm(form_caption, frame_caption, available_items, chosen_names, multiple_select, out selected_items, null, owner);

        /// <summary>A form shown modally; window_init runs before it shows (the pre_show_event).</summary>
        public static DialogResult ShowDialog(this IWindowManager window_manager, Form form, IntPtr? owner_handle, WindowStartupLocation startup_location,
            Func<bool> window_init)
            => window_manager.ShowDialog(form, owner_handle, startup_location, pre_show_event: window_init);
    }

    /// <summary>
    /// A multi-select choice with the owner window named owner_window; the same parameter types as the form above, so it
    /// stands in a class of its own.
    /// </summary>
    internal static class OwnerWindowExtensions
    {
        public static ActionResult ShowChooseFromListForm(this IFormTools form_tools, string form_caption, string frame_caption, IEnumerable<string> available_items,
            IEnumerable<string> preselected_items, bool allow_multiselect, out IEnumerable<string> selected_items, IntPtr? owner_window)
            => form_tools.ShowChooseFromListForm(form_caption, frame_caption, available_items, preselected_items, allow_multiselect, out selected_items, null, owner_window);
    }
}
