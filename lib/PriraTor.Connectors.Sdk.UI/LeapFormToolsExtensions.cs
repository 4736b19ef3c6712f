using System;
using System.Collections.Generic;
using System.Windows;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// The dialog calls in the parameter names the Leap connector (146) gives them; each hands on to the member of
    /// the same name.
    /// </summary>
    public static class LeapFormToolsExtensions
    {
        /// <summary>ShowChooseFromListForm by position: the preselection named selectedIndex, the owner parentWindowHandle.</summary>
        public static ActionResult ShowChooseFromListForm(this IFormTools form_tools, string form_caption, string frame_caption,
            IEnumerable<string> available_items, IEnumerable<int> selectedIndex, bool multiSelect, out IEnumerable<int> selected_indices,
            string list_tooltip = null, IntPtr? parentWindowHandle = null)
            => form_tools.ShowChooseFromListForm(form_caption, frame_caption, available_items, selectedIndex, multiSelect, out selected_indices, list_tooltip, parentWindowHandle);

        /// <summary>ShowDialog of a window at a stored position: the owner named owner_window_handle, the fallback window_startup_location.</summary>
        public static bool? ShowDialog(this IWindowManager window_manager, Window window, ISetting position, IntPtr? owner_window_handle = null,
            WindowStartupLocation window_startup_location = WindowStartupLocation.CenterOwner)
            => window_manager.ShowDialog(window, position, owner_window_handle, window_startup_location);
    }
}
