using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// ShowChooseFromListForm in the form the DocuShare Flex connector (237) calls it: one item chosen by index.
    /// The form does not throw on cancel; it answers a non-success result, which is what throw_if_cancel false asks.
    /// </summary>
    public static class FormToolsExtensions
    {
        public static ActionResult ShowChooseFromListForm(this IFormTools form_tools, string form_caption, string frame_caption,
            IEnumerable<string> available_items, IEnumerable<int> selected_options, bool throw_if_cancel, out IEnumerable<int> selected_index,
            string list_tooltip = null, IntPtr? owner_window = null)
            => form_tools.ShowChooseFromListForm(form_caption, frame_caption, available_items, selected_options, false, out selected_index, list_tooltip, owner_window);
    }
}
