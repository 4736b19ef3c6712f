/*
 * A breadcrumb button that wraps a viewer item and can be marked active.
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
