/*
 * Adds one extension overload that forwards a single-choice list form to the IFormTools overload
 * of the same shape. The preselected string, optional tooltip, owner handle and out value all pass
 * through unchanged.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>ShowChooseFromListForm in the form the Norvetra connector (140) calls it: the owner named owner_window_handle.</summary>
    public static class NorvetraFormToolsExtensions
    {
        /// <summary>
        /// C# overload resolution prefers applicable instance methods over extension methods, so
        /// this positional call reaches the IFormTools method whenever that method's signature
        /// matches.
        /// </summary>
        public static ActionResult ShowChooseFromListForm(this IFormTools form_tools, string form_caption, string frame_caption,
            IEnumerable<string> available_items, string preselected_item, out string selected_item, string list_tooltip = null, IntPtr? owner_window_handle = null)
            => form_tools.ShowChooseFromListForm(form_caption, frame_caption, available_items, preselected_item, out selected_item, list_tooltip, owner_window_handle);
    }
}
