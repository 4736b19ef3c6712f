/*
 * A breadcrumb button that wraps a viewer item and has a settable Active flag.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

public interface IBreadCrumbsButton
{
    bool Active { get; set; }

    IViewerItem WrappedViewerItem { get; }
}
