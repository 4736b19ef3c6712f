using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.iManageWork.UI;

/// <summary>
/// The name under which DialogUtil reads the item picked in the browse window
/// (IBrowseWindowService.ShowBrowseWindow gives it as view_model).
/// </summary>
internal static class BrowseWindowResultForms
{
    extension((ActionResult result, IViewerItem view_model) browse_result)
    {
        public IViewerItem viewer_item => browse_result.view_model;
    }
}
