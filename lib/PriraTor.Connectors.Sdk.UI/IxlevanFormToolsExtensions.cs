/*
 * Adapts IFormTools.ShowChooseFromListForm to two other call shapes. The first returns the chosen
 * indices as an array instead of a sequence. The second picks from strings with no preselection:
 * the (IEnumerable<string>)null cast selects the IFormTools overload that takes preselected
 * strings, and a null tooltip is passed through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>ShowChooseFromListForm in the forms the Ixlevan Authority connectors (247, 202) call it.</summary>
    public static class IxlevanFormToolsExtensions
    {
        /// <summary>The chosen indices as an array.</summary>
        public static ActionResult ShowChooseFromListForm(this IFormTools form_tools, string form_caption, string frame_caption,
            IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect, out int[] selected_indices,
            string list_tooltip = null, IntPtr? owner_window_handle = null)
        {
            // The owner handle and tooltip are passed through unchanged, including null.
            var result = form_tools.ShowChooseFromListForm(form_caption, frame_caption, available_items, preselected_indices, allow_multiselect,
                out IEnumerable<int> selected, list_tooltip, owner_window_handle);
            // The out sequence is enumerated once into an array. A null selection becomes an empty
            // array, so selected_indices is never null.
            selected_indices = selected?.ToArray() ?? Array.Empty<int>();
            // The ActionResult is returned as it came, whether or not anything was selected.
            return result;
        }

        /// <summary>The chosen items, none preselected, with the multiple choice named allow_multiple.</summary>
        public static ActionResult ShowChooseFromListForm(this IFormTools form_tools, string form_caption, string frame_caption,
            IEnumerable<string> available_items, bool allow_multiple, out IEnumerable<string> selected_items, IntPtr? owner_window_handle = null)
            => form_tools.ShowChooseFromListForm(form_caption, frame_caption, available_items, (IEnumerable<string>)null, allow_multiple, out selected_items, null, owner_window_handle);
    }
}
