using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels
{
    /// <summary>
    /// Encapsulates a simple button displayed within a horizontal strip to indicate the folder/subfolders/volume hierarcy navigated to that
    /// a user is currently browsing.
    /// </summary>
    public interface IBreadCrumbsButton
    {
        /// <summary>
        /// Marks the crumb for the level currently being browsed. A strip would normally have only
        /// one active crumb.
        /// </summary>
        bool Active { get; set; }

        /// <summary>
        /// This is the browsed item behind the crumb. It is read-only, so a crumb stays bound to
        /// the same item for its lifetime.
        /// </summary>
        IViewerItem WrappedViewerItem { get; }
    }
}
