/*
 * Turns Google Drive data fetched through DriveClient into browse-window viewer items, and answers
 * the presenter's navigation, search and context-menu requests. GetRootsAsync offers two fixed
 * roots. GetDataAsync expands a root, shared drive or folder into children mapped by FromObject.
 * GotoRootFolderAsync rebuilds the path from a folder up to its root. SearchAsync picks a client
 * search by scope. Each client result passes through ThrowIfFailedOrCancelled, and the public
 * async methods catch every exception and hand it to LogException, returning an empty list or null
 * instead of throwing. AttachParent must run before any context menu is built or used, because the
 * menu commands and folder creation call Parent directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Google.Drive.UI
{
    /// <summary>
    /// Represents the mediator for the Google Drive connector browse window. A mediator consolidates interaction
    /// between the view and the model. The view should only interact with the mediator and no model directly.
    /// </summary>
    public class GoogleDriveBrowseWindowMediator : IBrowseWindowBaseMediator, IBrowseWindowSearchMediator, IBrowseWindowMultiRootMediator
    {
        /// <summary>
        /// Set by UpdateBackPermitted and UpdateForwardPermitted and read when the cached menu is
        /// rebuilt; both start false, so a menu built before any update holds only Refresh.
        /// </summary>
        private bool _backPermitted;
        private bool _forwardPermitted;
        /// <summary>
        /// Cached base context menu: null until first read through ViewerContextItems, and replaced
        /// whenever a navigation flag changes.
        /// </summary>
        private List<IViewerContextMenuViewModel> _viewerContextItems;

        private IContext _context { get; }

        /// <summary>
        /// Gets the Drive client utility for communicating with the Google Drive API.
        /// </summary>
        internal DriveClient Client { get; }

        /// <summary>
        /// Gets the attached browse window presenter.
        /// </summary>
        public IBrowseWindowPresenter? Parent { get; private set; }

        /// <summary>
        /// Gets which browsable objects are permitted based on mediator settings.
        /// </summary>
        public IBrowseObjectDefinitions PermittedSelection { get; }

        public string WindowTitle { get; } = "Google Drive Browse Window";

        /// <summary>
        /// Constructs a new <see cref="GoogleDriveBrowseWindowMediator"/> instance.
        /// </summary>
        /// <param name="context">The connector context.</param>
        /// <param name="client">A Google Drive utility client.</param>
        /// <param name="args">The permitted browsing options.</param>
        public GoogleDriveBrowseWindowMediator(
            IContext context, DriveClient client, params BrowseObjectDefinition[] args)
        {
            _context = context;
            this.Client = client;
            // This set decides which mapped items get CanSelect in FromObject and whether shared
            // drives and folders are expanded in GetDataAsync, and GetSearchScopeAsync returns it
            // as the search scope.
            PermittedSelection = new BrowseTypes(args);
        }

        /// <summary>
        /// The container presenter must be attached to initialize.
        /// </summary>
        public void AttachParent(IBrowseWindowPresenter parent)
        {
            // The menu commands and CreateFolderAsync call Parent without a null check, so this
            // must be called before either is built or run.
            Parent = parent;
        }

        /// <summary>
        /// Set a specific root folder.
        /// </summary>
        public async Task<List<IViewerItem>> GotoRootFolderAsync(
            string? root_folder_id, CancellationToken cancellation_token = default)
        {
            // The path is built from the leaf upward by inserting at index 0, so it ends up root
            // first. Example: C inside B, whose parent T has no parents; the loop inserts C, then
            // B, and T gets no folder item; then the My Drive root goes in front, giving [My
            // Drive, B, C].
            var viewer_items = new List<IViewerItem>();

            try
            {
                // A null id starts the walk from Constants.DEFAULT_ID.
                root_folder_id ??= Constants.DEFAULT_ID;

                var file_rspn = await Client.GetFileAsync(
                    root_folder_id, cancellation_token).ConfigureAwait(false);
                ThrowIfFailedOrCancelled(file_rspn);

                // Stops at the first file with no parents, the top of its drive. That file is not
                // added as a folder, because the root item inserted below stands for it. Only the
                // first parent is followed when there are several.
                while (file_rspn.Value != null && file_rspn.Value.Parents?.Any() == true)
                {
                    viewer_items.Insert(0, new GoogleDriveViewerItemFolder(file_rspn.Value));

                    var parent_id = file_rspn.Value.Parents.First();
                    file_rspn = await Client.GetFileAsync(
                        parent_id, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(file_rspn);
                }

                if (file_rspn.Value != null)
                {
                    // When the top file's Shared flag is true, its drive is fetched by DriveId,
                    // and the drive item and then the Shared drives root are put in front. The
                    // path then reads [Shared drives, drive, folders…].
                    if (file_rspn.Value.Shared == true)
                    {
                        var drive_rspn = await Client.GetDriveAsync(
                            file_rspn.Value.DriveId, cancellation_token)
                            .ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(drive_rspn);

                        viewer_items.Insert(0, new GoogleDriveViewerItemSharedDrive(drive_rspn.Value));
                        viewer_items.Insert(0, new GoogleDriveViewerItemRoot(BrowseTypes.ROOT_SHARED_DRIVES));
                    }
                    else
                    {
                        viewer_items.Insert(0, new GoogleDriveViewerItemRoot(BrowseTypes.ROOT_MY_DRIVE));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, cancellation included, is logged, and the items inserted so far are
                // still returned, so the path may lack its root entries.
                LogException(ex);
            }

            return viewer_items;
        }

        /// <summary>
        /// Gets the underlying data objects for the given item.
        /// </summary>
        /// <param name="browse_item">The containing item to open.</param>
        public async Task<List<IViewerItem>> GetDataAsync(
            IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            try
            {
                // Any other item type, an unmatched root tag, or a permitted set with neither
                // folders nor documents reaches a break and returns an empty list.
                switch (browse_item)
                {
                    // Roots.
                    case GoogleDriveViewerItemRoot root:
                        if (root.Tag == BrowseTypes.ROOT_MY_DRIVE)
                        {
                            var result = await Client.GetFolderChildrenAsync(
                                Constants.DEFAULT_ID, cancellation_token: cancellation_token)
                                .ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(result);

                            // A null Value gives an empty list. Each child goes through
                            // FromObject, so folders, documents and drives get their own item
                            // types and CanSelect flags.
                            return result.Value?
                                .Select(x => (IViewerItem)FromObject(x))
                                .ToList() ?? new List<IViewerItem>();
                        }
                        else if (root.Tag == BrowseTypes.ROOT_SHARED_DRIVES)
                        {
                            // The Shared drives root lists drives, not files; FromObject maps each
                            // to a shared-drive item.
                            var result = await Client.GetSharedDrivesAsync(cancellation_token)
                                .ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(result);

                            return result.Value?
                                .Select(x => (IViewerItem)FromObject(x))
                                .ToList() ?? new List<IViewerItem>();
                        }
                        break;

                    // The shared drive itself is a root folder inside the drive.
                    case GoogleDriveViewerItemSharedDrive shared_drive:
                        // A shared drive is opened only when folders or documents are selectable;
                        // if only drives are permitted it stays unexpanded. A null folder id with
                        // the drive id asks for the drive's top level.
                        if (PermittedSelection.Overlaps(new BrowseTypes(new[] { BrowseTypes.FOLDER, BrowseTypes.DOCUMENT })))
                        {
                            var result = await Client.GetFolderChildrenAsync(
                                null, shared_drive.Id, cancellation_token: cancellation_token)
                                .ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(result);

                            return result.Value?
                                .Select(x => (IViewerItem)FromObject(x))
                                .ToList() ?? new List<IViewerItem>();
                        }
                        break;

                    // Used for subfolders in both SharedDrive and MyDrive roots.
                    case GoogleDriveViewerItemFolder folder:
                        if (PermittedSelection.Overlaps(new BrowseTypes(new[] { BrowseTypes.FOLDER, BrowseTypes.DOCUMENT })))
                        {
                            // The cast expects the folder's BaseObject to be a Drive File; any
                            // other object throws here and is caught and logged below. Passing the
                            // file's DriveId lets subfolders of a shared drive be listed in that
                            // drive.
                            var folder_base_object = (global::Google.Apis.Drive.v3.Data.File)folder.BaseObject;
                            var result = await Client.GetFolderChildrenAsync(
                                folder_base_object.Id, folder_base_object.DriveId, cancellation_token: cancellation_token)
                                .ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(result);

                            return result.Value?
                                .Select(x => (IViewerItem)FromObject(x))
                                .ToList() ?? new List<IViewerItem>();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            // Reached after any break in the switch or after a caught exception.
            return new List<IViewerItem>();
        }

        /// <summary>
        /// Turns a ClientResult into exceptions so callers share one catch path. Cancellation is
        /// checked first, so a cancelled result raises OperationCanceledException even when Success
        /// is false, and LogException then only logs it.
        /// </summary>
        private void ThrowIfFailedOrCancelled<T>(ClientResult<T> result)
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

        /// <summary>
        /// Log an exception.
        /// </summary>
        public void LogException(Exception ex)
        {
            // Cancellations are logged at debug level only; every other exception is also logged
            // and shown to the user in an error box.
            switch (ex)
            {
                case OperationCanceledException:
                    _context.Logger.LogDebug(ex, ex.ToString());
                    break;

                default:
                    // An AggregateException is flattened and its first inner exception is
                    // reported, so the box shows the underlying error, not the wrapper's text.
                    if (ex is AggregateException aex)
                    {
                        ex = aex.Flatten().InnerException;
                    }

                    _context.Logger.LogDebug(ex, ex.ToString());

                    // Modal box with an empty caption; it blocks until the user presses OK.
                    System.Windows.MessageBox.Show(
                        ex.Message, "", System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Error);
                    break;
            }
        }

        /// <summary>
        /// Map the given object to a viewer item.
        /// </summary>
        public IViewerItem? FromObject(object obj)
        {
            // Drives become shared-drive items, and Files become folders or documents as
            // DriveClient.IsDirectory decides. CanSelect comes from PermittedSelection for each
            // type, and any other object maps to null.
            switch (obj)
            {
                case global::Google.Apis.Drive.v3.Data.Drive drive:
                    return new GoogleDriveViewerItemSharedDrive(drive)
                    {
                        CanSelect = this.PermittedSelection.Contains(BrowseTypes.SHARED_DRIVE)
                    };

                case global::Google.Apis.Drive.v3.Data.File file:
                    if (DriveClient.IsDirectory(file))
                    {
                        return new GoogleDriveViewerItemFolder(file)
                        {
                            CanSelect = this.PermittedSelection.Contains(BrowseTypes.FOLDER)
                        };
                    }
                    else
                    {
                        return new GoogleDriveViewerItemDocument(file)
                        {
                            CanSelect = this.PermittedSelection.Contains(BrowseTypes.DOCUMENT)
                        };
                    }

                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Builds the menu from the current back and forward flags.
        /// </summary>
        private List<IViewerContextMenuViewModel> MakeViewerContextMenu()
        {
            return MakeViewerContextMenu(with_back: _backPermitted, with_forward: _forwardPermitted);
        }

        /// <summary>
        /// Each command is bound to Parent's navigation method when the menu is built, so Parent
        /// must already be attached. Refresh is always added; Back and Forward only when their flag
        /// is true.
        /// </summary>
        private List<IViewerContextMenuViewModel> MakeViewerContextMenu(
           bool with_back = true, bool with_forward = true)
        {
            var viewer_context_menu = new List<IViewerContextMenuViewModel>();

            if (with_back)
            {
                viewer_context_menu.Add(new GoogleDriveViewerContextMenuViewModel()
                {
                    Name = "Back",
                    ItemCommand = new DelegateCommand(Parent.NavigateBack)
                });
            }

            if (with_forward)
            {
                viewer_context_menu.Add(new GoogleDriveViewerContextMenuViewModel()
                {
                    Name = "Forward",
                    ItemCommand = new DelegateCommand(Parent.NavigateForward)
                });
            }

            viewer_context_menu.Add(new GoogleDriveViewerContextMenuViewModel()
            {
                Name = "Refresh",
                ItemCommand = new DelegateCommand(Parent.NavigateRefresh)
            });

            return viewer_context_menu;
        }

        /// <summary>
        /// Builds the base menu lazily on first read and reuses it until a navigation flag changes.
        /// </summary>
        private List<IViewerContextMenuViewModel> ViewerContextItems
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

        /// <summary>
        /// Gets the context menu possible on the given viewer item.
        /// </summary>
        /// <param name="browse_item">The item requesting a context menu.</param>
        public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
        {
            // Copies the cached list, so adding the per-item "Create new folder" entry does not
            // grow the shared cache on every request.
            var viewer_context_items = new List<IViewerContextMenuViewModel>(this.ViewerContextItems);

            // Only folder and root containers get "Create new folder"; other items get the base
            // navigation entries alone.
            if (browse_item.ContainerType == ContainerTypes.Folder || browse_item.ContainerType == ContainerTypes.Root)
            {
                viewer_context_items.Add(new GoogleDriveViewerContextMenuViewModel()
                {
                    Name = "Create new folder",
                    ItemCommand = new AsyncDelegateCommand(async () =>
                    {
                        await CreateFolderAsync(browse_item).ConfigureAwait(false);
                    })
                });
            }

            return viewer_context_items;
        }

        /// <summary>
        /// Gets the context menu possible on the given viewer item.
        /// </summary>
        /// <param name="browse_item">The item requesting a context menu.</param>
        public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
        {
            // No item-level entries exist, so each call returns a new empty list.
            var viewer_context_items = new List<IViewerContextMenuViewModel>();

            return viewer_context_items;
        }

        /// <summary>
        /// Informs the mediator of a change in back navigation permitted state.
        /// </summary>
        public void UpdateBackPermitted(bool permitted)
        {
            _backPermitted = permitted;
            // Rebuilt at once so that the next GetViewerContextMenu shows the new Back state.
            _viewerContextItems = MakeViewerContextMenu();
        }

        /// <summary>
        /// Informs the mediator of a change in forward navigation permitted state.
        /// </summary>
        public void UpdateForwardPermitted(bool permitted)
        {
            _forwardPermitted = permitted;
            // Rebuilt at once so that the next GetViewerContextMenu shows the new Forward state.
            _viewerContextItems = MakeViewerContextMenu();
        }

        /// <summary>
        /// Create a new folder for the given context item.
        /// </summary>
        private async Task<bool> CreateFolderAsync(IViewerItem parent_item)
        {
            try
            {
                // Asks for the name in an input dialog owned by the context's window; the name
                // comes back through the out parameter.
                var action = _context.GetService<Sdk.UI.IFormTools>()
                    .ShowInputBoxDialog(
                        "New folder name",
                        string.Empty,
                        out string folder_name,
                        "Enter a folder name",
                        _context.OwnerWindowHandle);

                // Any result other than OK returns false without calling the API.
                if (action == ActionResult.OK)
                {
                    // The parent item's Id is used as the parent folder id for the new folder.
                    var results = await Client.CreateFolderAsync(folder_name, parent_item.Id).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(results);

                    // Refreshing the view lets the new folder appear; true is returned only after
                    // a successful create.
                    this.Parent.NavigateRefresh();
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return false;
        }

        /// <summary>
        /// Performs a search.
        /// </summary>
        public async Task<List<IViewerItem>?> SearchAsync(
            IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            // Stays null when BaseObject is not an ISearch, when the scope matches none of the
            // three branches, or after an exception. Callers can tell this from an empty result
            // list.
            List<IViewerItem>? data = null;

            try
            {
                if (browse_item.BaseObject is ISearch search)
                {
                    // TryGetValue leaves each missing context null.
                    search.SearchContexts.TryGetValue(BrowseTypes.ROOT_SHARED_DRIVES, out var drives_context);
                    search.SearchContexts.TryGetValue(BrowseTypes.SHARED_DRIVE, out var drive_context);
                    search.SearchContexts.TryGetValue(BrowseTypes.FOLDER, out var folder_context);

                    // A drive id is used only when both the Shared drives root context and a drive
                    // context are present. Example: contexts holding only SHARED_DRIVE give a null
                    // drive_id.
                    var drive_id = drives_context != null ? drive_context?.ContextId : null;
                    var folder_id = folder_context?.ContextId;

                    // A scope covering both folders and documents uses the general search.
                    // Otherwise the folder-only search, then the document-only one. The superset
                    // test must come first, because such a scope also satisfies both Contains
                    // checks.
                    if (search.Scope.IsSupersetOf(new BrowseObjectDefinitions(new[] { BrowseTypes.FOLDER, BrowseTypes.DOCUMENT })))
                    {
                        var result = await Client.SearchAsync(
                            search.SearchTerm, folder_id, drive_id, cancellation_token)
                            .ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(result);

                        data = result.Value.Select(x => FromObject(x)).ToList();
                    }
                    else if (search.Scope.Contains(BrowseTypes.FOLDER))
                    {
                        var result = await Client.SearchFoldersAsync(
                            search.SearchTerm, folder_id, drive_id, cancellation_token)
                            .ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(result);

                        data = result.Value.Select(x => FromObject(x)).ToList();
                    }
                    else if (search.Scope.Contains(BrowseTypes.DOCUMENT))
                    {
                        var result = await Client.SearchDocumentsAsync(
                            search.SearchTerm, folder_id, drive_id, cancellation_token)
                            .ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(result);

                        data = result.Value.Select(x => FromObject(x)).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return data;
        }

        /// <summary>
        /// Gets the object types currently being searched for.
        /// </summary>
        public Task<IBrowseObjectDefinitions> GetSearchScopeAsync(
            ISearchContext context_item, CancellationToken cancellation_token = default)
        {
            // Returns the whole permitted selection whatever search context is given.
            return Task.FromResult((IBrowseObjectDefinitions)PermittedSelection);
        }

        /// <inheritdoc/>
        public Task<List<IViewerItem>> GetRootsAsync(CancellationToken cancellation_token = default)
        {
            // Two fixed roots, My Drive first; their tags are the ones GetDataAsync checks. No I/O
            // is needed, so the task completes at once.
            var list = new List<IViewerItem>()
            {
                new GoogleDriveViewerItemRoot(BrowseTypes.ROOT_MY_DRIVE),
                new GoogleDriveViewerItemRoot(BrowseTypes.ROOT_SHARED_DRIVES)
            };

            return Task.FromResult(list);
        }
    }
}
