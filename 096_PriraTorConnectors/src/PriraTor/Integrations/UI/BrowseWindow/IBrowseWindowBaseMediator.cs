/*
 * Defines what a browse window presenter calls to fill and drive its view: loading items for a
 * root folder or for a chosen item, building context menus, logging exceptions, and reporting
 * whether back and forward navigation are permitted.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow;

public interface IBrowseWindowBaseMediator
{
    IBrowseWindowPresenter Parent { get; }
    string WindowTitle { get; }
    void AttachParent(IBrowseWindowPresenter parent);

    Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id,
                                                CancellationToken cancellation_token = default);

    /// <summary>
    /// Both loaders take an optional cancellation token and return the list of items to show.
    /// </summary>
    Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item,
                                         CancellationToken cancellation_token = default);

    void LogException(Exception ex);
    List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item);
    List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item);

    void UpdateBackPermitted(bool permitted);

    void UpdateForwardPermitted(bool permitted);
}
