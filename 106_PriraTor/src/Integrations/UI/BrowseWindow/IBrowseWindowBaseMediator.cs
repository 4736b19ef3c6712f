/*
 * Mediators link a browse window presenter to a data source. The base mediator loads root and
 * folder contents asynchronously, builds the viewer and item context menus, logs exceptions and
 * reports navigation availability back. The separate search and multi-root mediators add searching
 * within a scope and listing several roots. AttachParent supplies the presenter that Parent then
 * returns.
 */
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.BrowseWindow
{
    public interface IBrowseWindowBaseMediator
    {
        IBrowseWindowPresenter Parent { get; }
        string WindowTitle { get; }

        void AttachParent(IBrowseWindowPresenter parent);

        /// <summary>
        /// Both loaders take an optional cancellation token that defaults to
        /// CancellationToken.None, so a pending browse request can be abandoned.
        /// </summary>
        Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default(CancellationToken));
        Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default(CancellationToken));

        void LogException(System.Exception ex);
        List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item);
        List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item);

        /// <summary>
        /// These set whether back and forward navigation is currently allowed.
        /// </summary>
        void UpdateBackPermitted(bool permitted);
        void UpdateForwardPermitted(bool permitted);
    }

    public interface IBrowseWindowSearchMediator
    {
        Task<List<IViewerItem>> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default(CancellationToken));
        Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext browse_item, CancellationToken cancellation_token = default(CancellationToken));
    }

    public interface IBrowseWindowMultiRootMediator
    {
        Task<List<IViewerItem>> GetRootsAsync(CancellationToken cancellation_token = default(CancellationToken));
    }
}
