using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow
{
    /// <summary>Displays a browseable list of items and returns a string of the selected item.</summary>
    public interface IBrowseWindowService
    {
        (ActionResult ActionResult, IViewerItem SelectedItem) ShowBrowseWindow(IBrowseWindowBaseMediator mediator, string? root_folder_id = null, IntPtr? owner_handle = null, IBrowseWindowSettings? settings = null);
    }
}
