/*
 * Shows a ChooseFromList_Form by forwarding every argument, including the out selected_indexes, to
 * the form's ShowChooseFromListForm call and returning its DialogResult.
 */
using System.Windows.Forms;

namespace PriraTor.Desktop
{
    /// <summary>The named form the discovery word browser uses: multiple names the multi-select flag.</summary>
    internal static class ChooseFromListFormCallerForms
    {
        /// <summary>
        /// selected_indexes holds whatever the forwarded call assigns to it.
        /// </summary>
        public static DialogResult ShowChooseFromListForm(this UI.WinForms.ChooseFromList_Form form, string form_caption, string list_tooltip, string[] available_items,
            int[] preselected_indexes, bool multiple, string frame_caption, out int[] selected_indexes, IWin32Window owner, string application_name)
            => form.ShowChooseFromListForm(form_caption, list_tooltip, available_items, preselected_indexes, multiple, frame_caption, out selected_indexes, owner,
                application_name);
    }
}
