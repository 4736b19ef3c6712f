/*
 * Supplies the browse window with a Norvetra tree: a root holding DFA and RIA page folders, then
 * RIA pages, queue types under a page, and queues under a queue type. GetDataAsync fetches an
 * item's children through NorvetraClient and wraps each returned model with FromObject, and
 * PermittedSelection decides both which items are selectable and how deep the tree expands.
 * GotoRootFolderAsync rebuilds the path from the root down to the item named by optional
 * breadcrumbs. Failed or cancelled client results are turned into exceptions, passed to
 * LogException, and an empty or partial list is returned instead. The context menu is cached and
 * rebuilt whenever the presenter reports back or forward availability, and AttachParent must be
 * called before any menu is built because each command is bound to a method on Parent.
 */
using System.Windows;
using PriraTor.Connectors.Norvetra.Library;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Norvetra.UI;

public class NorvetraBrowseWindowMediator : IBrowseWindowBaseMediator
{
    private ILogger _logger { get; }

    internal NorvetraClient Client { get; }

    /// <summary>
    /// Stays null until AttachParent runs.
    /// </summary>
    public IBrowseWindowPresenter Parent { get; private set; } = null!;

    /// <summary>
    /// Built from the constructor arguments; GetDataAsync and FromObject consult it.
    /// </summary>
    public IBrowseObjectDefinitions PermittedSelection { get; }

    public string WindowTitle { get; } = "NORVETRA Browse Window";

    /// <summary>
    /// When null, GotoRootFolderAsync returns only the top root item.
    /// </summary>
    public NorvetraRiaBreadcrumbs? RiaBreadcrumbs { get; }

    public NorvetraBrowseWindowMediator(ILogger logger, NorvetraClient client, params BrowseObjectDefinition[] args)
    {
        _logger = logger;
        Client = client;

        PermittedSelection = new BrowseTypes(args);
    }

    public NorvetraBrowseWindowMediator(ILogger logger, NorvetraClient client, NorvetraRiaBreadcrumbs? ria_breadcrumbs, params BrowseObjectDefinition[] args)
    {
        _logger = logger;
        Client = client;
        RiaBreadcrumbs = ria_breadcrumbs;

        PermittedSelection = new BrowseTypes(args);
    }

    public void AttachParent(IBrowseWindowPresenter parent)
    {
        Parent = parent;
    }

    /// <summary>
    /// Works from the deepest breadcrumb upward, inserting each item at index 0 so the final order
    /// runs from the root downward. For example, breadcrumbs with PageId and QueueTypeId but no
    /// QueueId give [Root, RiaRoot, page, queue type]. If a lookup fails, the list keeps only the
    /// items inserted before the failure, and the root items are missing.
    /// </summary>
    public async Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default)
    {
        var viewer_items = new List<IViewerItem>();

        try
        {
            var item_id = ItemMonikerString.DeserialiseOrNull(root_folder_id);

            if (RiaBreadcrumbs != null)
            {
                if (RiaBreadcrumbs.QueueTypeId != null)
                {
                    if (RiaBreadcrumbs.QueueId != null)
                    {
                        // Queues are requested by the queue type's Id formatted as a string.
                        var queues_result = await Client.GetQueuesAsync($"{RiaBreadcrumbs.QueueTypeId.Id}", cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(queues_result);

                        // First throws when no queue matches; the outer catch logs the exception
                        // and returns the list as it stands.
                        var queue = queues_result.Value!.First(x => x.Id == RiaBreadcrumbs.QueueId.Id);
                        var viewer_item = FromObject(queue)!;
                        viewer_items.Insert(0, viewer_item);
                    }

                    // Assumes PageId is set whenever QueueTypeId is, since queue types are listed
                    // per page.
                    var queue_types_result = await Client.GetQueueTypesAsync(RiaBreadcrumbs.PageId!, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(queue_types_result);

                    var queue_type = queue_types_result.Value!.First(x => x.Id == RiaBreadcrumbs.QueueTypeId.Id);
                    viewer_items.Insert(0, FromObject(queue_type)!);
                }

                if (RiaBreadcrumbs.PageId != null)
                {
                    var pages_result = await Client.GetRiaPagesAsync(cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(pages_result);

                    var page = pages_result.Value!.First(x => x.Id == RiaBreadcrumbs.PageId!);
                    viewer_items.Insert(0, FromObject(page)!);
                }

                // The RIA root is added whenever breadcrumbs exist, even if PageId is null.
                viewer_items.Insert(0, new NorvetraViewerItemRiaRoot());
            }

            viewer_items.Insert(0, new NorvetraViewerItemRoot());
        }
        catch (Exception ex)
        {
            LogException(ex);
        }

        return viewer_items;
    }

    /// <summary>
    /// Returns the children of browse_item. Item types with no case here, such as the DFA root, DFA
    /// pages and queues, get an empty list. A level that PermittedSelection excludes also expands
    /// to nothing: with only QUEUE_TYPE permitted, pages list their queue types, but the queue
    /// types list nothing.
    /// </summary>
    public async Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
    {
        List<IViewerItem>? values = null;

        try
        {
            switch (browse_item)
            {
                case NorvetraViewerItemRoot:
                    values = new List<IViewerItem>() { new NorvetraViewerItemDfaRoot(), new NorvetraViewerItemRiaRoot() };
                    break;

                case NorvetraViewerItemRiaRoot:
                    var riapages_result = await Client.GetRiaPagesAsync(cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(riapages_result);
                    
                    values = riapages_result.Value!
                            .Select(x=>FromObject(x)!)
                            .ToList();
                    break;

                case NorvetraViewerItemRiaPage x:
                    // Queue types are listed when either queue types or queues are selectable,
                    // because queues can only be reached through a queue type.
                    if (PermittedSelection.Overlaps(new BrowseTypes(BrowseTypes.QUEUE_TYPE, BrowseTypes.QUEUE)))
                    {
                        var result = await Client.GetQueueTypesAsync(x.Id, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(result);

                        values = result.Value!
                            .Select(x=>FromObject(x)!)
                            .ToList();
                    }
                    break;

                case NorvetraViewerItemQueueType y:
                    if (PermittedSelection.Contains(BrowseTypes.QUEUE))
                    {
                        var result = await Client.GetQueuesAsync(y.Id, cancellation_token).ConfigureAwait(false);

                        ThrowIfFailedOrCancelled(result);

                        values = result.Value!
                            .Select(x=>FromObject(x)!)
                            .ToList();
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }

        // Null here means no case produced a list or an exception was caught.
        return values ?? new List<IViewerItem>();
    }

    /// <summary>
    /// Cancelled is checked first because a cancelled result also fails Success. Every other
    /// non-success status, including Error, Unauthorised and NotFound, becomes a plain Exception
    /// carrying ErrorMessage, so the caller's catch handles it.
    /// </summary>
    private void ThrowIfFailedOrCancelled<T>(ClientResult<T> result)
    {
        if (result.Cancelled)
        {
            throw new OperationCanceledException(result.ErrorMessage!);
        }

        if (!result.Success)
        {
            throw new Exception(result.ErrorMessage);
        }
    }

    /// <summary>
    /// Cancellations are logged without a message box. Any other exception is logged as a warning
    /// and its message is shown to the user.
    /// </summary>
    public void LogException(Exception ex)
    {
        // Cancellations are only logged at debug level
        if (ex is OperationCanceledException)
        {
            _logger.LogDebug(ex, ex.ToString());
            return;
        }

        var aggregate_exception = ex as AggregateException;
        if (aggregate_exception != null)
        {
            // Flatten collapses nested aggregates, so InnerException is the first non-aggregate
            // exception and its message is the one displayed.
            ex = aggregate_exception.Flatten().InnerException!;
        }

        _logger.LogWarning(ex, ex.ToString());
        MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
    }

    /// <summary>
    /// Maps client models to viewer items and sets CanSelect from PermittedSelection; any other
    /// type yields null. An IndexingPage always becomes a RIA page item here, never a DFA page
    /// item.
    /// </summary>
    public IViewerItem? FromObject(object obj)
    {
        switch (obj)
        {
            case WebApps.Pages.Indexing.IndexingPage page:
                return new NorvetraViewerItemRiaPage(page)
                {
                    CanSelect = PermittedSelection.Contains(BrowseTypes.RIA_PAGE)
                };

            case WebApps.Pages.Indexing.QueueType queue_type:
                return new NorvetraViewerItemQueueType(queue_type)
                {
                    CanSelect = PermittedSelection.Contains(BrowseTypes.QUEUE_TYPE)
                };

            case WebApps.Pages.Indexing.Queue queue:
                return new NorvetraViewerItemQueue(queue)
                {
                    CanSelect = PermittedSelection.Contains(BrowseTypes.QUEUE)
                };
        }

        return null;
    }

    #region Context Menu

    /// <summary>
    /// Both start false, so a menu built before any update holds only Refresh.
    /// </summary>
    private bool _backPermitted;
    private bool _forwardPermitted;

    /// <summary>
    /// Null until ViewerContextItems first builds the menu.
    /// </summary>
    private List<IViewerContextMenuViewModel>? _viewerContextItems;

    private List<IViewerContextMenuViewModel> MakeViewerContextMenu()
    {
        return MakeViewerContextMenu(_backPermitted, _forwardPermitted);
    }

    /// <summary>
    /// A call with no arguments binds to the parameterless overload above, not to these defaults,
    /// because C# prefers the candidate that leaves no optional parameters to fill. Refresh is
    /// always added last: with back true and forward false the result is [Back, Refresh].
    /// </summary>
    private List<IViewerContextMenuViewModel> MakeViewerContextMenu(bool with_back = true, bool with_forward = true)
    {
        List<IViewerContextMenuViewModel> options = new();

        if (with_back)
        {
            options.Add(new NorvetraViewerContextMenuViewModel
            {
                Name = "Back",
                ItemCommand = new DelegateCommand(Parent.NavigateBack)
            });
        }

        if (with_forward)
        {
            options.Add(new NorvetraViewerContextMenuViewModel
            {
                Name = "Forward",
                ItemCommand = new DelegateCommand(Parent.NavigateForward)
            });
        }

        options.Add(new NorvetraViewerContextMenuViewModel
        {
            Name = "Refresh",
            ItemCommand = new DelegateCommand(Parent.NavigateRefresh)
        });

        return options;
    }

    private List<IViewerContextMenuViewModel> ViewerContextItems => _viewerContextItems ?? (_viewerContextItems = MakeViewerContextMenu());

    public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
    {
        // Returns a copy so that callers changing the list do not alter the cached menu.
        return new List<IViewerContextMenuViewModel>(ViewerContextItems);
    }

    public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
    {
        // Individual items have no context menu entries.
        return new List<IViewerContextMenuViewModel>();
    }

    /// <summary>
    /// Rebuilds the menu at once, which dereferences Parent, so this must follow AttachParent.
    /// </summary>
    public void UpdateBackPermitted(bool permitted)
    {
        _backPermitted = permitted;
        _viewerContextItems = MakeViewerContextMenu();
    }

    public void UpdateForwardPermitted(bool permitted)
    {
        _forwardPermitted = permitted;
        _viewerContextItems = MakeViewerContextMenu();
    }

    #endregion
}

/// <summary>
/// Names a position in the RIA tree. GotoRootFolderAsync matches PageId against page ids and the
/// other two fields by their Id against queue type and queue ids.
/// </summary>
public class NorvetraRiaBreadcrumbs
{
    public string? PageId { get; set; }

    public ItemMonikerGuid? QueueTypeId { get; set; }

    public ItemMonikerGuid? QueueId { get; set; }
}
