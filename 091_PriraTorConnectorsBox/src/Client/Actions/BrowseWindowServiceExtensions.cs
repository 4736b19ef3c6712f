namespace PriraTor.Connectors.Box.Client.Actions;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

/// <summary>
/// The import actions' form of ShowBrowseWindow: opens at default_folder_id (owned by parent_window_handle, with
/// the action's browse window settings) and names the result's parts Result and ViewerItem.
/// </summary>
internal static class BrowseWindowServiceExtensions
{
    public static (ActionResult Result, IViewerItem ViewerItem) ShowBrowseWindow(this IBrowseWindowService service, IBrowseWindowBaseMediator mediator, string? default_folder_id,
        IntPtr? parent_window_handle = null, IBrowseWindowSettings? current_browse_window_settings = null) =>
        service.ShowBrowseWindow(mediator, default_folder_id, parent_window_handle, current_browse_window_settings);
}
