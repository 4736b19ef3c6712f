using System;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// ShowChooseFromListForm in the form the Xero connector (138) calls it (title/caption/values/selected_indexes/
    /// multi_select_mode/selected_indexes_out/choose_method/owner_window_handle); choose_method is not used.
    /// </summary>
    public static class XeroFormToolsExtensions
    {
        public static ActionResult ShowChooseFromListForm(this IFormTools form_tools, string title, string caption, IEnumerable<string> values,
            IEnumerable<int> selected_indexes, bool multi_select_mode, out IEnumerable<int> selected_indexes_out, object choose_method, IntPtr owner_window_handle) =>
            form_tools.ShowChooseFromListForm(title, caption, values, selected_indexes, multi_select_mode, out selected_indexes_out, null, owner_window_handle);
    }
}
