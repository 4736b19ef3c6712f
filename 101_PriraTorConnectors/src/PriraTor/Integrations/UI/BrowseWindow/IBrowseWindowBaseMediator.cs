using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow
{
    /// <summary>
    ///     Displays a browseable list of items and returns a string of the selected item.
    /// </summary>
    public interface IBrowseWindowBaseMediator
    {        
        /// <summary>
        /// Parent is null until AttachParent is called, so implementations must allow for a call
        /// before it is attached.
        /// </summary>
        IBrowseWindowPresenter? Parent { get; }

        /// <summary>The title to display in the browse Window.</summary>
        string WindowTitle { get; }

        /// <summary>
        /// Attach the BrowseWindowPresenter to the Mediator
        /// </summary>
        void AttachParent(IBrowseWindowPresenter parent);

        /// <summary>
        /// Get folderd for root folder with differnt folderId to going to branch.
        /// </summary>
        Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default);

        //
        // Summary:
        //     Calls the underlying client to get the data for a given IBrowseWindow.Model.BrowseItem.
        //
        // Parameters:
        //   browse_item:
        //     The reference item to use when retrieving data.
        //
        // Returns:
        //     The items retrieved for the reference item.
        Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default);
        void LogException(Exception ex);
        List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item);
        List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item);

        /// <summary>
        /// The mediator tells the presenter whether back and forward navigation are currently
        /// allowed.
        /// </summary>
        void UpdateBackPermitted(bool permitted);
        void UpdateForwardPermitted(bool permitted);
    }
}
