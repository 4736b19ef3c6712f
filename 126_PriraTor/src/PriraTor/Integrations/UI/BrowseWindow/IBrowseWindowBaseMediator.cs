using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow;

/// <summary>
/// Parent has no setter; AttachParent is how the interface supplies it, so Parent should not be
/// used before that call.
/// </summary>
public interface IBrowseWindowBaseMediator {

  IBrowseWindowPresenter Parent { get; }
  string WindowTitle { get; }

  void AttachParent(IBrowseWindowPresenter parent);

  /// <summary>
  /// The root folder node.
  /// </summary>
  Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default);

  /// <summary>
  /// The display data for a node within the tree or items within list view.
  /// </summary>
  Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default);

  /// <summary>
  /// Exceptions are handed to the mediator for logging rather than handled by the caller.
  /// </summary>
  void LogException(System.Exception ex);

  List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item);

  List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item);

  /// <summary>
  /// Back and forward availability is pushed through UpdateBackPermitted and UpdateForwardPermitted
  /// rather than queried.
  /// </summary>
  void UpdateBackPermitted(bool permitted);

  void UpdateForwardPermitted(bool permitted);
}

// INFO: Separating this interface so it is only included when the ProfileDialog or Filters
// UI are enabled. It avoids having to provider dummy/pass-through implementations in the mediator.
public interface IBrowseWindowSearchMediator {

  /// <summary>
  /// The viewer passes in either a container item or null.
  /// The mediator defines what is displayed within the viewer.
  /// </summary>
  Task<List<IViewerItem>> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default);


  /// <summary>
  /// Gets the definitions for the search context combobox.
  /// </summary>
  public Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext browse_item, CancellationToken cancellation_token = default);
}


/// <summary>
/// This is a separate interface, so a mediator opts in by implementing it alongside the base
/// mediator.
/// </summary>
public interface IBrowseWindowMultiRootMediator {

  Task<List<IViewerItem>> GetRootsAsync(CancellationToken cancellation_token = default);
}
