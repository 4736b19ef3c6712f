/*
 * Shows a browse window driven by a mediator and returns the action result with the selected item;
 * the root folder, owner and settings are optional.
 */
using PriraTor.Connectors.Sdk.Client;
using System;

namespace PriraTor.Integrations.UI.BrowseWindow
{
    public interface IBrowseWindowService
    {
        (ActionResult result, Integrations.UI.BrowseWindow.ViewModels.IViewerItem selected_item) ShowBrowseWindow(IBrowseWindowBaseMediator mediator, string root_folder_id = null, IntPtr? owner_handle = null, IBrowseWindowSettings settings = null);

    }
}
