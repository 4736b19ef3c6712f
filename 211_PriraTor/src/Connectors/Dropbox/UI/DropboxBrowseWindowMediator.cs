/*
 * Supplies Dropbox data and context menus to a browse window presenter, which AttachParent must
 * set before any menu is built because the menu commands bind the presenter's navigation methods.
 * GotoRootFolderAsync builds the chain of folders from a given folder up to the root, GetDataAsync
 * lists a folder's children, and SearchAsync picks a search call by scope. FromObject turns every
 * fetched metadata entry into a viewer item whose CanSelect follows the permitted selection. A
 * failed or cancelled client call is turned into an exception, caught, logged and, unless it was a
 * cancellation, shown to the user, and the method returns whatever it had built so far. The back
 * and forward flags and the cached navigation menu are shared state, and they change together.
 */
using Dropbox.Api.Files;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.Connectors.Dropbox.UI
{
    public class DropboxBrowseWindowMediator : IBrowseWindowBaseMediator, IBrowseWindowSearchMediator
    {
        private readonly IContext _context;

        private readonly IDropboxClient _client;




        /// <summary>
        /// Set by the presenter through UpdateBackPermitted and UpdateForwardPermitted, and read
        /// only when the navigation menu is rebuilt.
        /// </summary>
        private bool _backPermitted;
        private bool _forwardPermitted;

        /// <summary>
        /// Cached Back/Forward/Refresh menu: null until first read, and replaced whenever either
        /// navigation flag changes.
        /// </summary>
        private List<IViewerContextMenuViewModel> _viewerContextItems;

        public IBrowseWindowPresenter Parent
        {
            get; private set;
        }


        /// <summary>
        /// Built from the constructor arguments; it decides CanSelect in FromObject and is also
        /// returned as the search scope.
        /// </summary>
        public IBrowseObjectDefinitions PermittedSelection { get; }


        public string WindowTitle { get; } = "Dropbox Browse Window";

        public DropboxBrowseWindowMediator(IContext context, IDropboxClient client, params BrowseObjectDefinition[] args)
        {
            _context = context;
            _client = client;

            PermittedSelection = new BrowseTypes(args);
        }

        public void AttachParent(IBrowseWindowPresenter parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Walks upward from the given folder, inserting each level at index 0 so the list reads
        /// from the root down. For "/a/b" it adds b, fetches "/a", adds a, then fetches "". The
        /// loop ends once a fetched value is not FolderMetadata or has no path. If any call throws,
        /// the partial list is returned without the root item.
        /// </summary>
        public async Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default)
        {
            var items = new List<IViewerItem>();

            try
            {
                var old_result = await _client.GetFileAsync(root_folder_id, cancellation_token).ConfigureAwait(false);

                var root = old_result.Value as FolderMetadata;
                // Splitting "/a/b" gives "", "a", "b"; dropping the last segment leaves the
                // parent's segments, which are joined back to "/a".
                var root_path = root?.PathLower?.Split('/').Reverse().Skip(1).Reverse();

                while(root_path is not null &&root_path.Any())
                {
                    var folder = new DropboxViewerItemFolder(root);

                    items.Insert(0, folder);

                    old_result = await _client.GetFileAsync(string.Join("/", root_path), cancellation_token).ConfigureAwait(false);

                    root = old_result.Value as FolderMetadata;
                    root_path = root?.PathLower?.Split('/').Reverse().Skip(1).Reverse();
                }

                // root can be null here, for example when the last fetch was not a folder;
                // DropboxViewerItemRoot then takes the name "Root".
                var home = new DropboxViewerItemRoot(root);

                items.Insert(0, home);

            }
            catch (Exception exception)
            {
                LogException(exception);
            }

            return items;  
        }

        /// <summary>
        /// Root and folder items are listed in the same way, by their Id. Any other item type, and
        /// any failure, returns null rather than an empty list.
        /// </summary>
        public async Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            List<IViewerItem> result = null;

            try
            {
                if (browse_item is DropboxViewerItemRoot root)
                {
                    // Display children of the root folder

                    var old_result = await _client.GetFolderChildrenAsync(root.Id, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(old_result);
                    // FromObject returns null for any entry that is not Metadata, so such an entry
                    // becomes a null element in the list.
                    result = old_result.Value.Select(x => FromObject(x)).ToList();
                }
                else if (browse_item is DropboxViewerItemFolder folder)
                {
                    // Display children of the selected folder

                    var old_result = await _client.GetFolderChildrenAsync(folder.Id, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(old_result);
                    result = old_result.Value.Select(x => FromObject(x)).ToList();
                }
            }
            catch (Exception exception)
            {
                LogException(exception);
            }

            return result;
        }

        /// <summary>
        /// Cancellation is checked before success, so a cancelled call raises
        /// OperationCanceledException even though Success is also false. LogException then logs it
        /// at debug level and shows no message box.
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
        /// Cancellations are logged at debug level only and end here. An AggregateException is
        /// flattened and its first inner exception is used, so the log entry and the message box
        /// show the real cause. Every other failure is logged as a warning and shown in a modal
        /// error box.
        /// </summary>
        public void LogException(Exception ex)
        {
            if (ex is OperationCanceledException)
            {
                _context.Logger.LogDebug(ex, ex.ToString());
                return;
            }

            if (ex is AggregateException agg_ex)
            {
                ex = agg_ex.Flatten().InnerException;
            }

            _context.Logger.LogWarning(ex, ex.ToString());

            System.Windows.MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

        /// <summary>
        /// DropboxClient.IsDirectory decides between a folder item and a document item. CanSelect
        /// is true only when the matching browse type is in PermittedSelection.
        /// </summary>
        public IViewerItem FromObject(object obj)
        {
            if (obj is Metadata md)
            {
                if (DropboxClient.IsDirectory(md))
                {
                    return new DropboxViewerItemFolder(md)
                    {
                        CanSelect = PermittedSelection.Contains(BrowseTypes.FOLDER)
                    };
                }
                else
                {
                    return new DropboxViewerItemDocument(md)
                    {
                        CanSelect = PermittedSelection.Contains(BrowseTypes.DOCUMENT)
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the menu from the current navigation flags. The parameterless overload shows both
        /// entries.
        /// </summary>
        private List<IViewerContextMenuViewModel> MakeViewerContextMenu() =>
            MakeViewerContextMenu(_backPermitted, _forwardPermitted);

        /// <summary>
        /// Entries come in the order Back, Forward, Refresh, and Refresh is always present. Binding
        /// the commands reads Parent's methods, so AttachParent must have run first.
        /// </summary>
        private List<IViewerContextMenuViewModel> MakeViewerContextMenu(bool with_back = true, bool with_forward = true)
        {
            var menus = new List<IViewerContextMenuViewModel>();

            if (with_back)
            {
                menus.Add(new DropboxViewerContextMenuViewModel()
                {
                    Name = "Back",
                    ItemCommand = new DelegateCommand(Parent.NavigateBack),
                });
            }

            if (with_forward)
            {
                menus.Add(new DropboxViewerContextMenuViewModel()
                {
                    Name = "Forward",
                    ItemCommand = new DelegateCommand(Parent.NavigateForward),
                });
            }

            menus.Add(new DropboxViewerContextMenuViewModel()
            {
                Name = "Refresh",
                ItemCommand = new DelegateCommand(Parent.NavigateRefresh),
            });

            return menus;
        }

        /// <summary>
        /// Built lazily on first read, so it is not created before a parent is attached.
        /// </summary>
        private List<IViewerContextMenuViewModel> ViewerContextItems
        {
            get
            {
                if (_viewerContextItems is null)
                {
                    _viewerContextItems = MakeViewerContextMenu();
                }

                return _viewerContextItems;
            }
        }

        /// <summary>
        /// Copies the cached list so that adding the per-item "Create new folder" entry never
        /// alters the cache. That entry appears only for folder and root containers, and its
        /// command captures browse_item as the parent.
        /// </summary>
        public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
        {
            var menus = new List<IViewerContextMenuViewModel>(ViewerContextItems);

            if (browse_item.ContainerType == ContainerTypes.Folder || browse_item.ContainerType == ContainerTypes.Root)
            {
                menus.Add(new DropboxViewerContextMenuViewModel()
                {
                    Name = "Create new folder",
                    ItemCommand = new AsyncDelegateCommand(async () => await CreateFolderAsync(browse_item).ConfigureAwait(false))
                });
            }

            return menus;
        }

        /// <summary>
        /// Returns a new empty list on every call, so items get no context menu entries of their
        /// own.
        /// </summary>
        public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
        {
            var menus = new List<IViewerContextMenuViewModel>();

            return menus;
        }

        /// <summary>
        /// The menu is rebuilt at once so the next GetViewerContextMenu call reflects the new flag.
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

        /// <summary>
        /// Asks for a name in an input box owned by the context's window. On OK it creates the
        /// folder under parent_item.Id and refreshes the view. It returns true only when the folder
        /// was created, and false when the dialog is dismissed or the call fails. No cancellation
        /// token is passed to the client.
        /// </summary>
        private async Task<bool> CreateFolderAsync(IViewerItem parent_item)
        {
            try
            {
                var dialog_tools = _context.GetService<IFormTools>();


                if (dialog_tools.ShowInputBoxDialog("New folder name", "", out var folder_name, "Enter a folder name", owner_window_handle: _context.OwnerWindowHandle) == ActionResult.Ok)
                {

                    var result = await _client.CreateFolderAsync(folder_name, parent_item.Id).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(result);

                    Parent.NavigateRefresh();

                    return true;
                }

                return false;
            }
            catch (Exception exception)
            {
                LogException(exception);
                return false;
            }
        }

        /// <summary>
        /// Only items whose BaseObject is an ISearch are searched. A scope covering both folders
        /// and documents uses the general search. Otherwise the folder-only search is tried before
        /// the document-only one. A scope with neither type, or a failure, returns null.
        /// </summary>
        public async Task<List<IViewerItem>> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            List<IViewerItem> values = null;

            try
            {
                if(browse_item.BaseObject is ISearch search)
                {
                    // The TryGetValue result is ignored: a missing folder context leaves the value
                    // null, so search_path is null.
                    search.SearchContexts.TryGetValue(BrowseTypes.FOLDER, out var folder_search_context);

                    var search_path = folder_search_context?.ContextId;

                    if(search.Scope.IsSupersetOf(new BrowseObjectDefinitions(BrowseTypes.FOLDER, BrowseTypes.DOCUMENT)))
                    {
                        var result = await _client.SearchAsync(search.SearchTerm, search_path, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(result);
                        values = result.Value.Select(x => FromObject(x)).ToList();
                    }
                    else if(search.Scope.Contains(BrowseTypes.FOLDER))
                    {
                        var result = await _client.SearchFoldersAsync(search.SearchTerm, search_path, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(result);
                        values = result.Value.Select(x => FromObject(x)).ToList();
                    }
                    else if (search.Scope.Contains(BrowseTypes.DOCUMENT))
                    {
                        var result = await _client.SearchDocumentsAsync(search.SearchTerm, search_path, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(result);
                        values = result.Value.Select(x => FromObject(x)).ToList();
                    }


                }                                
            }
            catch (Exception exception)
            {
                LogException(exception);
            }

            return values;
        }

        /// <summary>
        /// The scope is the permitted selection whatever context_item is.
        /// </summary>
        public Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext context_item, CancellationToken cancellation_token = default)
        {
            return Task.FromResult(PermittedSelection);
        }

    }
}
