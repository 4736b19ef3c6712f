/*
 * Connects a browse window presenter to a OneDrive (Microsoft Graph) client by turning Graph
 * users, sites, drives and drive items into viewer items, with selectability set from the
 * permitted selection types. GetRootsAsync and GotoRootFolderAsync build the starting roots or
 * path, and both depend on whether the client runs with application or delegated permissions;
 * GetDataAsync then expands whichever item the user opens, and SearchAsync and GetSearchScopeAsync
 * handle searching. Each client result passes through ThrowIfFailedOrCancelled, and most public
 * async methods catch and route exceptions to LogException, but GetRootsAsync lets them propagate.
 * AttachParent must be called before any context menu is built, because menu commands bind to the
 * parent presenter's navigation methods, and the back/forward flags decide what the cached menu
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Microsoft.OneDrive.UI.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using ContainerTypes = PriraTor.Integrations.UI.BrowseWindow.ViewModels.ContainerTypes;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI
{
    /// <summary>
    /// OneDrive specific implementation of a browse window mediator
    /// </summary>
    public class OneDriveBrowseWindowMediator:
        IBrowseWindowBaseMediator,
        IBrowseWindowSearchMediator,
        IBrowseWindowMultiRootMediator
    {
        #region Properties and constructors

        // objects
        private readonly IContext _context;
        /// <summary>
        /// Every Graph call goes through this client, and its PermissionsType decides which roots
        /// and paths are built.
        /// </summary>
        private readonly OneDriveClient _client;
        internal OneDriveClient Client => _client;
        /// <summary>
        /// Set only through AttachParent; the Back, Forward and Refresh commands and folder
        /// creation call navigation methods on it, so it must be set before any context menu is
        /// made.
        /// </summary>
        public IBrowseWindowPresenter Parent { get; private set; }

        // conditions
        private bool _backPermitted;
        private bool _forwardPermitted;

        // caching
        private List<IViewerContextMenuViewModel> _viewerContextItems;

        /// <summary>
        /// Drives the CanSelect flag of each converted item, whether documents are listed inside
        /// drives and folders, and which types GetSearchScopeAsync offers.
        /// </summary>
        public IBrowseObjectDefinitions PermittedSelection { get; }

        public string WindowTitle { get; } = "Microsoft OneDrive Browse Window";

        public OneDriveBrowseWindowMediator(IContext context,
            OneDriveClient client,
            params BrowseObjectDefinition[] args)
        {
            _context = context;
            _client = client;
            // The constructor arguments become the permitted set, so an empty argument list leaves
            // nothing selectable.
            PermittedSelection = new BrowseTypes(args);
        }

        /// <summary>
        /// Must precede any context menu request, since building the menu dereferences Parent to
        /// bind its navigation methods.
        /// </summary>
        public void AttachParent(IBrowseWindowPresenter parent)
        {
            Parent = parent;
        }

        // common
        public async Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default)
        {
            // Items are inserted at index 0 while walking upward, so the finished list runs from
            // the topmost root down to the starting folder.
            List<IViewerItem> results = new List<IViewerItem>();

            try
            {
                // Handle direct navigation
                switch (_client.PermissionsType)
                {
                    // Get the parent folder tree
                    case PermissionTypes.Application:
                        // With no id in application mode, nothing is fetched and the list holds
                        // only the Users root added after this block.
                        if (!string.IsNullOrEmpty(root_folder_id))
                        {
                            // The id string carries user, drive and item ids together; the
                            // null-conditional reads let a null deserialisation result pass nulls
                            // to the client.
                            IdHandler root_ids = IdHandler.Deserialise(root_folder_id);

                            string user_id = root_ids?.UserId;
                            ClientResult<DriveItem> folder = await _client.GetFileAsync(root_ids?.ItemId, root_ids?.DriveId, user_id, cancellation_token).ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(folder);
                            // Climbs parent by parent and stops at the item whose
                            // ParentReference.Id is null, so the drive root itself is never added
                            // as a folder. Example: starting at folder B inside folder A, B is
                            // added, then A is inserted before it, then the drive root is fetched
                            // and the loop ends with [A, B].
                            while (folder != null && folder.Value?.ParentReference?.Id != null)
                            {
                                OneDriveViewerItemFolder folder_item = new OneDriveViewerItemFolder(folder.Value, user_id);
                                results.Insert(0, folder_item);

                                string parent_item_id = folder.Value?.ParentReference?.Id;
                                string parent_drive_id = folder.Value?.ParentReference?.DriveId;
                                folder = await _client.GetFileAsync(parent_item_id, parent_drive_id, user_id, cancellation_token).ConfigureAwait(false);
                                ThrowIfFailedOrCancelled(folder);
                            }

                            // add the Drive
                            ClientResult<Drive> parent_drive = await _client.GetDriveAsync(folder.Value.ParentReference.DriveId, user_id, cancellation_token).ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(parent_drive);

                            OneDriveViewerItemDriveRoot drive_item = new OneDriveViewerItemDriveRoot(parent_drive.Value, user_id);
                            results.Insert(0, drive_item);

                            // add the User
                            ClientResult<User> user = await _client.GetUserAsync(user_id, cancellation_token: cancellation_token).ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(user);

                            OneDriveViewerItemUser user_item = new OneDriveViewerItemUser(user.Value);
                            results.Insert(0, user_item);
                        }

                        // finish building the tree with the Root item
                        results.Insert(0, new OneDriveViewerItemRoot(BrowseTypes.USERS_ROOT));

                        break;


                    // Delegated mode has no Users or Sites root, so the path tops out at the
                    // drive.
                    case PermissionTypes.Delegated:
                        // get the starting drive for the root
                        IdHandler data = IdHandler.Deserialise(root_folder_id);

                        // The signed-in user is fetched even when the id already names a user, so
                        // a failure here aborts the whole navigation.
                        ClientResult<User> login_user = await _client.GetUserAsync(cancellation_token: cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(login_user);

                        // A user id inside the id string takes precedence; otherwise the signed-in
                        // user's id is used for every later call.
                        string login_user_id = data?.UserId ?? login_user?.Value?.Id;
                        // When root_folder_id is empty or deserialises to null, null item and
                        // drive ids are passed straight to the client.
                        ClientResult<DriveItem> item = await _client.GetFileAsync(data?.ItemId, data?.DriveId, login_user_id, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(item);
                        // Same upward climb as the application branch: folders are prepended until
                        // the drive root is reached.
                        while (item != null && item.Value?.ParentReference?.Id != null)
                        {
                            OneDriveViewerItemFolder folder_item = new OneDriveViewerItemFolder(item.Value, login_user_id);
                            results.Insert(0, folder_item);

                            string parent_item_id = item.Value?.ParentReference?.Id;
                            string parent_drive_id = item.Value?.ParentReference?.DriveId;
                            item = await _client.GetFileAsync(parent_item_id, parent_drive_id, login_user_id, cancellation_token).ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(item);
                        }

                        // The drive becomes the topmost entry; no root item is added in delegated
                        // mode.
                        ClientResult<Drive> login = await _client.GetDriveAsync(item.Value.ParentReference.DriveId, login_user_id, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(login);

                        OneDriveViewerItemDriveRoot my_drive = new OneDriveViewerItemDriveRoot(login.Value, login_user_id);
                        results.Insert(0, my_drive);
                        break;
                }
            }
            catch (Exception ex)
            {
                // An exception leaves whatever was already inserted, so the caller can receive
                // only the lower part of the path, or an empty list.
                LogException(ex);
            }

            return results;
        }

        /// <summary>
        /// The method called when navigation is requested
        /// </summary>
        /// <param name="browse_item">the item to navigate to</param>
        /// <param name="cancellation_token"></param>
        public async Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            // Stays null when no case matches, such as a root whose tag is neither Sites nor
            // Users; the return below turns that into an empty list.
            List<IViewerItem> results = null;
            try
            {
                // does this context permit the user to only select folders or does it take it up a notch (i.e. Document)?
                bool document_permitted = PermittedSelection.Contains(BrowseTypes.DOCUMENT);

                // Cases are tried in order; the two root cases are separated only by their tag
                // guards.
                switch (browse_item)
                {
                    // OneDrive specific tags
                    case OneDriveViewerItemRoot root_item when root_item.Tag == BrowseTypes.SITES_ROOT:
                        ClientResult<List<Site>> site_results = await _client.GetSitesAsync(cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(site_results);
                        results = site_results.Value?.Select(x => FromObject(x)).ToList();
                        break;

                    case OneDriveViewerItemRoot root_item when root_item.Tag == BrowseTypes.USERS_ROOT:
                        ClientResult<List<User>> user_results = await _client.GetUsersAsync(cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(user_results);
                        results = user_results.Value?.Select(x => FromObject(x)).ToList();
                        break;

                    case OneDriveViewerItemUser user_item:
                        // The as cast yields null when BaseObject is not a User, and the drives
                        // are then tagged with a null user id even though the fetch used
                        // user_item.Id.
                        User user = user_item.BaseObject as User;
                        ClientResult<List<Drive>> drives_result = await _client.GetDrivesAsync(user_item.Id, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(drives_result);
                        // Each drive keeps the user id so that later folder listings and folder
                        // creation inside it address that user's drive.
                        results = drives_result.Value?.Select(x => FromObject(x, user?.Id)).ToList();
                        break;

                    case OneDriveViewerItemSite site_item:
                        ClientResult<List<Drive>> site_drives_result = await _client.GetSiteDrivesAsync(site_item.Id, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(site_drives_result);
                        // Site drives are converted without a user id.
                        results = site_drives_result.Value.Select(x => FromObject(x)).ToList();
                        break;

                    // browse types
                    case OneDriveViewerItemDriveRoot drive_item:
                        // A null folder id combined with the drive id asks for the drive's
                        // top-level children; the drive's user id is passed on to each child.
                        ClientResult<List<DriveItem>> drive_root_children_result = await _client.GetFolderChildrenAsync(null, drive_item.Id, drive_item.UserId, document_permitted, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(drive_root_children_result);
                        results = drive_root_children_result.Value.Select(x => FromObject(x, drive_item.UserId)).ToList();
                        break;

                    case OneDriveViewerItemDrive drive_item:
                        ClientResult<List<DriveItem>> drive_children_result = await _client.GetFolderChildrenAsync(null, drive_item.Id, drive_item.UserId, document_permitted, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(drive_children_result);
                        results = drive_children_result.Value.Select(x => FromObject(x, drive_item.UserId)).ToList();
                        break;

                    // A folder's drive id comes from its ParentReference, because the viewer item
                    // stores only the item id and user id.
                    case OneDriveViewerItemFolder folder_item:
                        DriveItem folder = (DriveItem)folder_item.BaseObject;
                        ClientResult<List<DriveItem>> folder_children_result = await _client.GetFolderChildrenAsync(folder_item.Id, folder.ParentReference.DriveId, folder_item.UserId, document_permitted, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(folder_children_result);
                        results = folder_children_result.Value.Select(x => FromObject(x, folder_item.UserId)).ToList();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            // Never returns null, so callers can enumerate the result even after an error was
            // logged.
            return results ?? new List<IViewerItem>();
        }

        /// <summary>
        /// Exception Handling
        /// </summary>
        /// <param name="result"></param>
        /// <typeparam name="T"></typeparam>
        private void ThrowIfFailedOrCancelled<T>(ClientResult<T> result)
        {
            // throw the exception if failed or cancelled (i.e. just stop the operation)
            if (result.Cancelled) throw new OperationCanceledException(result.ErrorMessage);
            // Cancellation is tested first, so a cancelled result raises
            // OperationCanceledException, which LogException handles quietly; any other failure
            // becomes a plain Exception carrying the client's message.
            if (!result.Success) throw new Exception(result.ErrorMessage);
        }

        /// <summary>
        /// Splits errors by kind: cancellations are logged at debug level only, while everything
        /// else is logged as a warning and shown to the user in a modal error box.
        /// </summary>
        public void LogException(Exception ex)
        {
            if (ex is OperationCanceledException)
            {
                _context.Logger.LogDebug(ex, $"{ex}");
                return;
            }

            // deal with aggregate exceptions
            if (ex is AggregateException agg_ex) ex = agg_ex.Flatten().InnerException;

            _context.Logger.LogWarning(ex, $"{ex}");
            MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        #endregion

        #region Converters

        // private method to handle the conversion of the objects to a view
        public IViewerItem FromObject(object obj, string user_id = null)
        {
            // Maps a Graph object to its viewer item and sets CanSelect when the matching type is
            // permitted. Example: with only FOLDER permitted, a folder DriveItem is selectable and
            // a file is not. Only drives and drive items keep the passed user id, and unknown
            // types return null, which would put null entries into the callers' lists.
            switch (obj)
            {
                case User x:
                    return new OneDriveViewerItemUser(x)
                    {
                        CanSelect = PermittedSelection.Contains(BrowseTypes.USER)
                    };
                case Site x:
                    return new OneDriveViewerItemSite(x)
                    {
                        CanSelect = PermittedSelection.Contains(BrowseTypes.SITE)
                    };
                case Drive x:
                    return new OneDriveViewerItemDrive(x, user_id)
                    {
                        CanSelect = PermittedSelection.Contains(BrowseTypes.DRIVE)
                    };
                // The guarded folder case must stay above the plain DriveItem case; otherwise
                // every drive item would become a document.
                case DriveItem x when OneDriveClient.IsDirectory(x):
                    return new OneDriveViewerItemFolder(x, user_id)
                    {
                        CanSelect = PermittedSelection.Contains(BrowseTypes.FOLDER)
                    };
                case DriveItem x:
                    return new OneDriveViewerItemDocument(x, user_id)
                    {
                        CanSelect = PermittedSelection.Contains(BrowseTypes.DOCUMENT)
                    };
                default:
                    return null;
            }
        }

        #endregion

        #region Context menu

        // view item context menu - remember that this is used on multiple items
        private List<IViewerContextMenuViewModel> MakeViewerContextMenu()
        {
            // Builds the menu from the current back/forward flags.
            return MakeViewerContextMenu(_backPermitted, _forwardPermitted);
        }

        /// <summary>
        /// Both flags default to true when the menu is built without arguments.
        /// </summary>
        private List<IViewerContextMenuViewModel> MakeViewerContextMenu(
            bool with_back = true,
            bool with_forward = true)
        {
            List<IViewerContextMenuViewModel> results =
                new List<IViewerContextMenuViewModel>();

            // Back and Forward appear only when their flags are set, and they always come before
            // Refresh, which is always added.
            if (with_back)
                results.Add(new OneDriveViewerContextMenuViewModel()
                {
                    Name = "Back",
                    ItemCommand = new DelegateCommand(Parent.NavigateBack)
                });

            if (with_forward)
                results.Add(new OneDriveViewerContextMenuViewModel()
                {
                    Name = "Forward",
                    ItemCommand = new DelegateCommand(Parent.NavigateForward)
                });

            results.Add(new OneDriveViewerContextMenuViewModel()
            {
                Name = "Refresh",
                ItemCommand = new DelegateCommand(Parent.NavigateRefresh)
            });

            return results;
        }

        /// <summary>
        /// Builds the menu lazily on first read and reuses it until a flag update replaces it.
        /// </summary>
        private List<IViewerContextMenuViewModel> ViewerContextItems
        {
            get
            {
                if (_viewerContextItems == null)
                    _viewerContextItems = MakeViewerContextMenu();
                return _viewerContextItems;
            }
        }

        // context item ... note that this list may change based on the browse item...
        public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
        {
            // Copies the cached list so that adding a per-item entry never changes the shared
            // cache.
            List<IViewerContextMenuViewModel> results =
                new List<IViewerContextMenuViewModel>(ViewerContextItems);

            // Add "Create new folder" menu item if the current folder is a folder
            if (browse_item.ContainerType == ContainerTypes.Folder
                || browse_item.ContainerType == ContainerTypes.Root)
            {
                // Folder creation is offered only for folder or root containers; the command
                // captures this browse item as the parent of the new folder.
                results.Add(new OneDriveViewerContextMenuViewModel()
                {
                    Name = "Create new folder",
                    ItemCommand = new AsyncDelegateCommand(async () =>
                    {
                        // Runs with the default cancellation token, so folder creation from the
                        // menu cannot be cancelled.
                        await CreateFolderAsync(browse_item);
                    })
                });
            }

            return results;
        }

        // context item ... note that this list may change based on the browse item...
        public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
        {
            // No per-item context actions exist, so every item gets an empty menu.
            return new List<IViewerContextMenuViewModel>();
        }

        public void UpdateBackPermitted(bool permitted)
        {
            _backPermitted = permitted;
            // The menu is rebuilt right away so the next request reflects the new flag.
            _viewerContextItems = MakeViewerContextMenu();
        }

        public void UpdateForwardPermitted(bool permitted)
        {
            _forwardPermitted = permitted;
            _viewerContextItems = MakeViewerContextMenu();
        }

        // specific context actions
        private async Task<bool> CreateFolderAsync(IViewerItem parent_item, CancellationToken cancellation_token = default)
        {
            try
            {
                IFormTools form_tools = _context.GetService<IFormTools>();
                // When the dialog is dismissed without OK, nothing is created and the method
                // returns false.
                if (form_tools.ShowInputBoxDialog("New folder name", "", out string folder_name, "Enter a folder name", _context.OwnerWindowHandle)
                        == ActionResult.OK)
                {
                    string parent_item_id = null;
                    string parent_drive_id = null;
                    string parent_user_id = null;

                    // Get the parent ids depending on parent type
                    switch (parent_item)
                    {
                        // Drive roots and drives supply only a drive id and user id, leaving the
                        // item id null.
                        case OneDriveViewerItemDriveRoot drive_root:
                            parent_drive_id = ((Drive)drive_root.BaseObject).Id;
                            parent_user_id = drive_root.UserId;
                            break;
                        case OneDriveViewerItemDrive drive:
                            parent_drive_id = ((Drive)drive.BaseObject).Id;
                            parent_user_id = drive.UserId;
                            break;
                        case OneDriveViewerItemFolder folder:
                            // A folder supplies its own id as the parent plus its drive id from
                            // ParentReference.
                            DriveItem data = (DriveItem)folder.BaseObject;
                            parent_item_id = data.Id;
                            parent_drive_id = data.ParentReference.DriveId;
                            parent_user_id = folder.UserId;
                            break;
                        default:
                            // Any other item type passes only its id, with null drive and user
                            // ids.
                            parent_item_id = parent_item.Id;
                            break;
                    }

                    // Create the new folder
                    ClientResult<DriveItem> create_folder_result = await _client.CreateFolderAsync(folder_name, parent_item_id, parent_drive_id, parent_user_id, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(create_folder_result);

                    // The view is refreshed only after a successful creation, so the new folder
                    // shows up in the listing.
                    Parent.NavigateRefresh();

                    return true;
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            // Returned both when the dialog is cancelled and after a logged error.
            return false;
        }

        #endregion

        #region Search

        public async Task<List<IViewerItem>> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            // Unlike GetDataAsync, this stays null when the item is not a search or its scope
            // matches no branch, and it is returned as null.
            List<IViewerItem> results = null;
            try
            {
                if (browse_item.BaseObject is ISearch search_item)
                {
                    // A scope that includes USER searches users only, even if folders or documents
                    // are also in scope.
                    if (search_item.Scope.Contains(BrowseTypes.USER))
                    {
                        ClientResult<List<User>> user_result = await _client.SearchUsersAsync(search_item.SearchTerm, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(user_result);
                        results = user_result.Value.Select(x => this.FromObject(x)).ToList();
                    }
                    else if (search_item.Scope.Contains(BrowseTypes.FOLDER) || search_item.Scope.Contains(BrowseTypes.DOCUMENT))
                    {
                        // TryGetValue leaves the out value null when the key is missing, so the
                        // drive and folder ids can each be null and are passed on as such.
                        search_item.SearchContexts.TryGetValue(BrowseTypes.DRIVE, out ISearchContext containerSearchContext);
                        search_item.SearchContexts.TryGetValue(BrowseTypes.FOLDER, out ISearchContext folderSearchContext);
                        string containerId = containerSearchContext?.ContextId;

                        // get the folderId - if it's one, or null if they are peers
                        string folderId = folderSearchContext?.ContextId;

                        // A scope holding both FOLDER and DOCUMENT uses the combined search; a
                        // scope with just one of them falls to the narrower branches below.
                        if (search_item.Scope.IsSupersetOf(new BrowseObjectDefinitions(BrowseTypes.FOLDER, BrowseTypes.DOCUMENT)))  // ie. they're peers
                        {
                            // search both folders and documents
                            ClientResult<List<DriveItem>> search_results = await _client.SearchAsync(search_item.SearchTerm, folderId, containerId, cancellation_token: cancellation_token).ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(search_results);
                            // Search results are converted without a user id, unlike items reached
                            // by browsing.
                            results = search_results.Value.Select(x => this.FromObject(x)).ToList();
                        }
                        else if (search_item.Scope.Contains(BrowseTypes.FOLDER))
                        {
                            ClientResult<List<DriveItem>> search_results = await _client.SearchFoldersAsync(search_item.SearchTerm, folderId, containerId, cancellation_token: cancellation_token).ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(search_results);
                            results = search_results.Value.Select(x => this.FromObject(x)).ToList();
                        }
                        else if (search_item.Scope.Contains(BrowseTypes.DOCUMENT))
                        {
                            // search documents
                            ClientResult<List<DriveItem>> search_results = await _client.SearchDocumentsAsync(search_item.SearchTerm, folderId, containerId, cancellation_token: cancellation_token).ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(search_results);
                            results = search_results.Value.Select(x => this.FromObject(x)).ToList();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return results;
        }

        /// <summary>
        /// Asynchronously retrieves the search scope for a given context item.
        /// </summary>
        /// <param name="context_item">The search context item containing the context information.</param>
        /// <param name="cancellation_token">The optional cancellation token.</param>
        /// <returns>The search scope as a task result.</returns>
        public Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext context_item, CancellationToken cancellation_token = default)
        {
            // Works synchronously and wraps the value in a completed task; it stays null when the
            // context id is empty or the context type is unmatched.
            IBrowseObjectDefinitions search_scope = null;

            if (!string.IsNullOrEmpty(context_item.ContextId))
            {
                if (context_item.Context == BrowseTypes.SITES_ROOT)
                    search_scope = new BrowseTypes(BrowseTypes.SITE);
                else if (context_item.Context == BrowseTypes.USERS_ROOT)
                    search_scope = new BrowseTypes(BrowseTypes.USER);
                else if (context_item.Context == BrowseTypes.SITE)
                    search_scope = new BrowseTypes(BrowseTypes.DRIVE);
                else if (context_item.Context == BrowseTypes.USER)
                    search_scope = new BrowseTypes(BrowseTypes.DRIVE);
                else if (context_item.Context == BrowseTypes.DRIVE || context_item.Context == BrowseTypes.FOLDER)
                {
                    // the search scope is the target type (could be both)
                    search_scope = new BrowseTypes();
                    // Example: with only DOCUMENT permitted, the scope becomes FOLDER plus
                    // DOCUMENT, so SearchAsync takes its combined branch; with only FOLDER
                    // permitted, it holds FOLDER alone and SearchAsync runs a folder search.
                    if (PermittedSelection.Contains(BrowseTypes.FOLDER))
                        search_scope.Add(BrowseTypes.FOLDER);
                    if (PermittedSelection.Contains(BrowseTypes.DOCUMENT))
                    {
                        search_scope.Add(BrowseTypes.FOLDER);
                        search_scope.Add(BrowseTypes.DOCUMENT);
                    }
                }
            }

            return Task.FromResult(search_scope);
        }

        #endregion

        #region Multiple roots

        /// <summary>
        /// Gets the root items shown in the browse window, depending on the permission type
        /// </summary>
        /// <param name="cancellation_token"></param>
        public async Task<List<IViewerItem>> GetRootsAsync(CancellationToken cancellation_token = default)
        {
            // Application mode adds two fixed roots without any client call; delegated mode lists
            // the drive first, then any sites.
            List<IViewerItem> roots = new List<IViewerItem>();

            switch (_client.PermissionsType)
            {
                case PermissionTypes.Application:
                    roots.Add(new OneDriveViewerItemRoot(BrowseTypes.USERS_ROOT));
                    roots.Add(new OneDriveViewerItemRoot(BrowseTypes.SITES_ROOT));
                    break;

                case PermissionTypes.Delegated:
                    ClientResult<List<Site>> sites_results = await _client.GetSitesAsync(cancellation_token).ConfigureAwait(false);
                    // A failed sites request is not fatal here; only cancellation stops the
                    // method, and failed sites are simply left out further down.
                    if (sites_results.Cancelled) throw new OperationCanceledException(sites_results.ErrorMessage);

                    // get the signed in user's drive
                    ClientResult<DriveItem> root_item = await _client.GetFileAsync(null, null, null, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(root_item);

                    // The drive id is read from the returned item's ParentReference, and a null
                    // user id is passed.
                    ClientResult<Drive> root_drive = await _client.GetDriveAsync(root_item.Value.ParentReference.DriveId, null, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(root_drive);

                    // The drive root carries a null user id, so later listings and folder creation
                    // under it pass a null user id to the client.
                    OneDriveViewerItemDriveRoot my_drive = new OneDriveViewerItemDriveRoot(root_drive.Value, null);
                    roots.Add(my_drive);

                    // add the sites
                    if (sites_results.Success)
                    {
                        List<OneDriveViewerItemSite> site_items = sites_results.Value.Select(x => new OneDriveViewerItemSite(x)).ToList();
                        roots.AddRange(site_items);
                    }
                    break;
            }

            // No try/catch surrounds this method, so client failures and cancellations reach the
            // caller instead of LogException.
            return roots;
        }

        #endregion
    }
}
