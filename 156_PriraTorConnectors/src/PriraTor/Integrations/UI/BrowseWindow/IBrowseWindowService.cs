/*
 * Shows the browse window for a mediator and returns the ActionResult with the chosen item; the
 * root folder, owner and settings are optional.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System;

namespace PriraTor.Integrations.UI.BrowseWindow;

public interface IBrowseWindowService
{
    /// <summary>
    /// Shows a WPF dialog.
    /// </summary>
    public (ActionResult result, IViewerItem selected_item) ShowBrowseWindow (IBrowseWindowBaseMediator mediator, string root_folder_id = null, nint? owner_handle = null, IBrowseWindowSettings settings = null);
}
