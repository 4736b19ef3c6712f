/*
 * Supplies a browse window with data: items for a root folder or a chosen item, context menus for
 * the viewer and for single items, a window title and exception logging.
 */
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.BrowseWindow;

public interface IBrowseWindowBaseMediator
{
    IBrowseWindowPresenter Parent { get; }
    string WindowTitle { get; }

    /// <summary>
    /// Takes the presenter this mediator works for; the Parent property is of the same type.
    /// </summary>
    void AttachParent (IBrowseWindowPresenter parent);

    /// <summary>
    /// Evaluates the supplied document menu selection
    /// </summary>
    Task<List<IViewerItem>> GotoRootFolderAsync (string root_folder_id, CancellationToken cancellation_token = default (CancellationToken));

    /// <summary>
    /// Evaluates the supplied double-click selection
    /// </summary>
    Task<List<IViewerItem>> GetDataAsync (IViewerItem browse_item, CancellationToken cancellation_token = default (CancellationToken));

    void LogException (System.Exception ex);
    List<IViewerContextMenuViewModel> GetViewerContextMenu (IViewerItem browse_item);
    List<IViewerContextMenuViewModel> GetViewerItemContextMenu (IViewerItem browse_item);
    /// <summary>
    /// Tell the window whether back and forward navigation are currently allowed.
    /// </summary>
    void UpdateBackPermitted (bool permitted);
    void UpdateForwardPermitted (bool permitted);
}
