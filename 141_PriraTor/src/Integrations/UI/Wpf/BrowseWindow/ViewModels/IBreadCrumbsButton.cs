using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

/// <summary>
///     Describes a breadcrumb button
/// </summary>
public interface IBreadCrumbsButton
{
    /// <summary>
    ///     Gets or sets a value indicating whether this <see cref="IBreadCrumbsButton" /> is active
    /// </summary>
    bool Active { get; set; }

    /// <summary>
    ///     Access to the Source (source of truth) item - the location
    /// </summary>
    IViewerItem WrappedViewerItem { get; }
}
