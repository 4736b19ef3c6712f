using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow
{
    /// <summary>
    /// Supplies the data for the browse window, which calls AttachParent before navigating.
    /// </summary>
    public interface IBrowseWindowBaseMediator
    {
        Presenters.IBrowseWindowPresenter Parent { get; }
        string WindowTitle { get; }
        void AttachParent(Presenters.IBrowseWindowPresenter parent);
        /// <summary>
        /// Locate the starting point for browse
        /// </summary>
        Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default);
        /// <summary>
        /// Returns the children of the given item, honouring cancellation.
        /// </summary>
        Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default);
        /// <summary>
        /// Log an exception to the connector log file (assuming an ILogger delegate has been set in the mediator)
        /// </summary>
        void LogException(System.Exception ex);
        /// <summary>
        /// Return the additional context items
        /// </summary>
        List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item);
        /// <summary>
        /// Menu entries for one selected item, as opposed to the viewer as a whole.
        /// </summary>
        List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item);

        /// <summary>
        /// Is <see cref="Presenters.IBrowseWindowPresenter.NavigateBack"/> permitted and
        /// enable button
        /// </summary>
        /// <param name="permitted"></param>
        void UpdateBackPermitted(bool permitted);

        /// <summary>
        /// Is <see cref="Presenters.IBrowseWindowPresenter.NavigateForward"/> permitted and
        /// enable button
        /// </summary>
        /// <param name="permitted"></param>
        void UpdateForwardPermitted(bool permitted);
    }

    /// <summary>
    /// Optional interface for mediators that offer several roots to choose from.
    /// </summary>
    public interface IBrowseWindowMultiRootMediator
    {
        Task<List<IViewerItem>> GetRootsAsync(CancellationToken cancellation_token = default);
    }

   /// <summary>
   /// Optional interface for mediators that support searching.
   /// </summary>
   public interface IBrowseWindowSearchMediator
   {
        Task<List<IViewerItem>> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default);
        Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext browse_item, CancellationToken cancellation_token = default);
    }
}
