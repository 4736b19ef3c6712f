/*
 * A breadcrumb button wrapping a viewer item, with a settable Active flag.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

public interface IBreadCrumbsButton
{
    bool Active { get; set; }
    IViewerItem WrappedViewerItem { get; }
}
