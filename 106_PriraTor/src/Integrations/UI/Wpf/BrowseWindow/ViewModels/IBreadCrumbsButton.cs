/*
 * Breadcrumb button wrapping a viewer item, with an Active flag that can be toggled.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels
{
    public interface IBreadCrumbsButton
    {
        bool Active { get; set; }
        IViewerItem WrappedViewerItem { get; }
    }
}
