using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow;

/// <summary>
/// The window service to display a browse window.
/// </summary>
public interface IBrowseWindowService
{
    (ActionResult, IViewerItem?) ShowBrowseWindow(IBrowseWindowBaseMediator mediator, string? root_folder_id = null,
        nint? owner_handle = null, IBrowseWindowSettings? settings = null);
}
