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

namespace PriraTor.Connectors
{
    /// <summary>
    /// ShowChooseFromListForm with the owner window named as the DocuWare connector (148) names it. It stands in the
    /// connectors' root namespace because that connector names IFormTools by its qualified name, without a using.
    /// </summary>
    public static class FormToolsOwnerWindowExtensions
    {
        public static ActionResult ShowChooseFromListForm(this Sdk.UI.IFormTools form_tools, string form_caption, string frame_caption,
            IEnumerable<string> available_items, string preselected_item, out string selected_item, string list_tooltip = null, IntPtr? ownerWindowHandle = null)
            => form_tools.ShowChooseFromListForm(form_caption, frame_caption, available_items, preselected_item, out selected_item, list_tooltip, ownerWindowHandle);
    }
}
