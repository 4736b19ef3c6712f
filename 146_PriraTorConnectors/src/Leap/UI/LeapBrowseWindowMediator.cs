/*
 * Backs a browse window that walks a hierarchy of a synthetic root, then matters, then each
 * matter's document folders and their subfolders. GotoRootFolderAsync builds the starting item,
 * and GetDataAsync returns the children of whatever item is opened. Children come from LeapClient
 * calls, or from the folder tree cached when a matter was opened. Failed or cancelled calls become
 * exceptions that are logged and reported, so callers always receive a list, possibly empty. The
 * Back/Forward/Refresh context menu is cached and rebuilt whenever the presenter changes the back
 * or forward flags; its commands bind to Parent, so AttachParent must run before the first menu is
 * built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using Microsoft.Extensions.Logging;

using PriraTor.UI.Wpf.Framework;

using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.ApiClients.Models;
using PriraTor.Connectors.Leap.ApiClients.Models.Extensions;

namespace PriraTor.Connectors.Leap.UI;

public class LeapBrowseWindowMediator : IBrowseWindowBaseMediator
{
  readonly ILogger _logger;
  readonly LeapClient _client;

  #region Private Fields

  /// <summary>
  /// Both flags start false, so a menu built before any Update call holds only Refresh.
  /// </summary>
  bool _backPermitted;
  bool _forwardPermitted;

  #endregion

  #region Properties

  public IBrowseWindowPresenter? Parent { get; private set; }

  public String WindowTitle { get; } = "LEAP Browse Window";

  public IBrowseObjectDefinitions PermittedSelection { get; }

  public Guid? CurrentMatter { get; set; }
  /// <summary>
  /// Holds the folder tree of the matter opened last; folder items are resolved against it, so
  /// subfolders can only be listed after their matter has been opened.
  /// </summary>
  public IList<MatterDocFoldersJson>? MatterFolderTree { get; set; }

  #endregion

  public LeapBrowseWindowMediator(ILogger logger, LeapClient client, params BrowseObjectDefinition[] args)
  {
    _logger = logger;
    _client = client;

    IBrowseObjectDefinition[] array = args;
    // Decides CanSelect on every matter and folder item that FromObject builds.
    PermittedSelection = new BrowseTypes(array);
  }

  public void AttachParent(IBrowseWindowPresenter parent)
  {
    Parent = parent;
  }

  public async Task<List<IViewerItem>> GotoRootFolderAsync(String? root_folder_id, System.Threading.CancellationToken cancellation_token = default)
  {
    List<IViewerItem> viewer_items = [];
    try
    {
      // A null or empty id starts at the synthetic root, whose children are the full matter list.
      // Otherwise the id must parse as a Guid; a parse failure is caught, logged and shown, and an
      // empty list is returned.
      if (String.IsNullOrEmpty(root_folder_id))
      {
        viewer_items.Insert(0, new LeapViewerItemRoot(BrowseTypes.ROOT_MATTERS));
      }
      else
      {
        Guid id = Guid.Parse(root_folder_id);
        ClientResult<MattersReadMatter> result = await _client.GetMatterByIdAsync(id).ConfigureAwait(continueOnCapturedContext: false);
        ThrowIfFailedOrCancelled(result);

        IViewerItem viewer_item = FromObject(result.Value);
        viewer_items.Add(viewer_item);
      }
    }
    catch (Exception ex)
    {
      LogException(ex);
    }

    return viewer_items;
  }

  public async Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, System.Threading.CancellationToken cancellation_token = default)
  {
    List<IViewerItem>? values = null;
    try
    {
      // The item's type selects the source: the root lists all matters, a matter lists its
      // top-level folders, and a folder lists its subfolders from the cache. Any other item yields
      // an empty list.
      if (browse_item is LeapViewerItemRoot)
      {
        ClientResult<MatterListResponseNew> result = await _client.MattersGetAsync().ConfigureAwait(false);
        ThrowIfFailedOrCancelled(result);

        values = result.Value.MatterList.Select(x => FromObject(x)).ToList();
      }
      else if (browse_item is LeapViewerItemMatter matter)
      {
        // The matter id is read from whichever model built the item; an unmatched model leaves it
        // null, which clears the cache and returns an empty list.
        Guid? matter_id = null;
        switch (matter.BaseObject)
        {
          case MatterSearchItem matterSearch: matter_id = matterSearch.MatterId; break;
          case MattersReadMatter matterRead: matter_id = matterRead.MatterId; break;
          case MatterListItemWithRowVersion matterList: matter_id = matterList.MatterId; break;
        }
        CurrentMatter = matter_id;
        // Clearing the tree before the fetch means a failed fetch leaves no tree from the previous
        // matter behind.
        MatterFolderTree = null;

        if (matter_id != null)
        {
          ClientResult<List<MatterDocFoldersJson>> result = await _client.MatterFoldersGetAsync(matter_id.Value).ConfigureAwait(false);
          ThrowIfFailedOrCancelled(result);

          MatterFolderTree = result.Value;
          values = result.Value.Select(x => FromObject(x)).ToList();
        }
      }
      else if (browse_item is LeapViewerItemFolder folder)
      {
        // Folder ids are compared case-insensitively. A folder that is not found, or has no
        // subfolders, yields an empty list.
        MatterDocFoldersJson folder_node = MatterFolderTree.Flatten().FirstOrDefault(f => String.Equals(f.FolderId, folder.Id, StringComparison.OrdinalIgnoreCase));
        if (folder_node?.Folders?.Any() == true)
        {
          values = folder_node.Folders.Select(x => FromObject(x)).ToList();
        }
      }
    }
    catch (Exception ex)
    {
      LogException(ex);
    }

    return values ?? [];
  }

  /// <summary>
  /// Cancellation is checked first so that it surfaces as OperationCanceledException, which
  /// LogException logs at debug level without showing a message box.
  /// </summary>
  void ThrowIfFailedOrCancelled<T>(ClientResult<T> result)
  {
    if (result.Cancelled)
    {
      throw new OperationCanceledException(result.ErrorMessage);
    }

    if (!result.Success)
    {
      throw new Exception(result.ErrorMessage);
    }
  }

  public void LogException(Exception ex)
  {
    if (ex is OperationCanceledException)
    {
      _logger.LogDebug(ex, $"{ex}");
      return;
    }

    // Extract exception if wrapped
    if (ex is AggregateException flatten_exceptions)
    {
      // Flatten collapses nested aggregates, and InnerException is the first inner exception, so
      // only that failure is logged and displayed.
      ex = flatten_exceptions.Flatten().InnerException;
    }

    _logger.LogWarning(ex, $"{ex}");

    // Show exception
    _ = MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
  }

  public IViewerItem? FromObject(object obj)
  {
    switch (obj)
    {
      case IMatter matter: return new LeapViewerItemMatter(matter) { CanSelect = PermittedSelection.Contains(BrowseTypes.MATTER) };
      case MattersReadMatter matter: return new LeapViewerItemMatter(matter) { CanSelect = PermittedSelection.Contains(BrowseTypes.MATTER) };
      case MatterDocFoldersJson folder: return new LeapViewerItemFolder(folder) { CanSelect = PermittedSelection.Contains(BrowseTypes.FOLDER) };
    }
    return null;
  }

  /// <summary>
  /// Built lazily on first read and replaced whenever a permission flag changes.
  /// </summary>
  List<IViewerContextMenuViewModel>? _viewerContextItems;

  List<IViewerContextMenuViewModel> MakeViewerContextMenu()
  {
    return MakeViewerContextMenu(_backPermitted, _forwardPermitted);
  }

  /// <summary>
  /// Items come in the order Back, Forward, Refresh, with Refresh always present; for example, back
  /// true and forward false gives Back then Refresh.
  /// </summary>
  List<IViewerContextMenuViewModel> MakeViewerContextMenu(bool with_back = true, bool with_forward = true)
  {
    List<IViewerContextMenuViewModel> context_items = [];
    if (with_back)
    {
      context_items.Add(new LeapViewerContextMenuViewModel()
      {
        Name = "Back",
        ItemCommand = new DelegateCommand(Parent.NavigateBack)
      });
    }

    if (with_forward)
    {
      context_items.Add(new LeapViewerContextMenuViewModel()
      {
        Name = "Forward",
        ItemCommand = new DelegateCommand(Parent.NavigateForward)
      });
    }
    context_items.Add(new LeapViewerContextMenuViewModel()
    {
      Name = "Refresh",
      ItemCommand = new DelegateCommand(Parent.NavigateRefresh)
    });
    return context_items;
  }

  List<IViewerContextMenuViewModel> ViewerContextItems
  {
    get
    {
      if (_viewerContextItems == null)
      {
        _viewerContextItems = MakeViewerContextMenu();
      }
      return _viewerContextItems;
    }
  }

  // Context Menu Methods
  public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
  {
    // Hands out a copy so callers can change the list without touching the cache; the view models
    // in it are still shared.
    return new List<IViewerContextMenuViewModel>(ViewerContextItems);
  }
  public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
  {
    // Individual items have no context menu entries.
    return new List<IViewerContextMenuViewModel>();
  }

  public void UpdateBackPermitted(bool permitted)
  {
    _backPermitted = permitted;
    // Rebuilt at once so the next menu request reflects the new flag.
    _viewerContextItems = MakeViewerContextMenu();
  }

  public void UpdateForwardPermitted(bool permitted)
  {
    _forwardPermitted = permitted;
    _viewerContextItems = MakeViewerContextMenu();
  }
}
