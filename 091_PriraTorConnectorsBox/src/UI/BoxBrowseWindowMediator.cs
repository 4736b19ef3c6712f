/*
 * Drives a browse window over a Box client: it turns folder, child and search results into viewer
 * items, builds context menus and creates folders. Each client result goes through
 * ThrowIfFailedOrCancelled, so a failure or cancellation becomes an exception that is caught in
 * the same method. LogException then logs it, showing a message box unless it was a cancellation,
 * and the method returns a partial list, null or false. AttachParent must run before any menu is
 * built, because menu commands bind to the parent presenter's navigation methods. The back and
 * forward flags, set through UpdateBackPermitted and UpdateForwardPermitted, rebuild a cached menu
 * that GetViewerContextMenu copies.
 */
using Box.V2.Models;
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Box.Service;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace PriraTor.Connectors.Box.UI
{
    public class BoxBrowseWindowMediator : IBrowseWindowBaseMediator, IBrowseWindowSearchMediator
    {
        #region  Private vars
        private readonly IContext _context;

        #endregion

        internal IBoxClient Client { get; }

        public IBrowseWindowPresenter Parent { get; private set; }

        public string WindowTitle { get; } = "Box Browse Window";

        /// <summary>
        /// Built from the constructor arguments; it decides which converted items get CanSelect and
        /// is returned unchanged as the search scope.
        /// </summary>
        public IBrowseObjectDefinitions PermittedSelection { get; }

        #region  Ctor

        public BoxBrowseWindowMediator(IContext context, IBoxClient client, params BrowseObjectDefinition[] args)
        {
            _context = context;
            Client = client;
            PermittedSelection = new BrowseTypes(args);
        }
        #endregion

        #region  Methods

        public void AttachParent(IBrowseWindowPresenter parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Walks upward from the given folder to build a breadcrumb ordered top-first. For example,
        /// folder C with parent B, whose parent A has none, yields [Root(A), Folder(B), Folder(C)].
        /// On any failure, the items gathered so far are returned.
        /// </summary>
        public async Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default)
        {
            var viewer_items = new List<IViewerItem>();

            try
            {
                var folder_result = await Client.GetFolderAsync(root_folder_id, cancellation_token).ConfigureAwait(false);
                ThrowIfFailedOrCancelled(folder_result);
                var folder = folder_result.Value;

                // The loop ends at the first folder with no Parent, which becomes the root item. A
                // null folder also ends it, and BoxViewerItemRoot then gets null, giving a null Id
                // and the name "Root".
                while (folder?.Parent != null)
                {
                    var view_item = new BoxViewerItemFolder(folder);
                    // Inserting at index 0 reverses the upward walk, so the list reads from the
                    // root down.
                    viewer_items.Insert(0, view_item);

                    var parent_result = await Client.GetFolderAsync(folder?.Parent?.Id, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(parent_result);
                    folder = parent_result.Value;
                }

                var root_item = new BoxViewerItemRoot(folder);
                viewer_items.Insert(0, root_item);
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            return viewer_items;
        }

        /// <summary>
        /// Lists the children of a root or folder item. For any other item type, or when the call
        /// fails, it returns null rather than an empty list.
        /// </summary>
        public async Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            List<IViewerItem> items = null;

            try
            {
                if (browse_item is BoxViewerItemRoot root)
                {
                    var result = await Client.GetFolderChildrenAsync(root.Id, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(result);

                    // FromObject returns null for entries that are not BoxItem, so the list can
                    // contain null elements.
                    items = result.Value.Select(x => FromObject(x)).ToList();
                }
                else if (browse_item is BoxViewerItemFolder folder)
                {
                    var result = await Client.GetFolderChildrenAsync(folder.Id, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(result);

                    items = result.Value.Select(x => FromObject(x)).ToList();
                }

            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return items;
        }

        /// <summary>
        /// Cancellation is checked before success, so a cancelled result raises
        /// OperationCanceledException, which LogException records at debug level without a dialog.
        /// </summary>
        private void ThrowIfFailedOrCancelled<T>(ClientResult<T> result)
        {
            if (result.Cancelled)
                throw new OperationCanceledException(result.ErrorMessage);

            if (!result.Success)
                throw new Exception(result.ErrorMessage);
        }

        /// <summary>
        /// Cancellations are logged quietly; anything else is logged as a warning and shown in an
        /// error message box. An AggregateException is flattened first, and its first inner
        /// exception is reported in its place.
        /// </summary>
        public void LogException(Exception ex)
        {
            if (ex is OperationCanceledException)
            {
                _context.Logger.LogDebug(ex, $"{ex}");
                return;
            }

            if (ex is AggregateException aex)
                ex = aex.Flatten().InnerException;

            _context.Logger.LogWarning(ex, $"{ex}");
            MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Converts an object from the SDK into an ViewerItem
        /// </summary>
        public IViewerItem FromObject(object obj)
        {
            if (obj is BoxItem item)
            {
                // BoxClient.IsDirectory chooses between folder and document. Selectability depends
                // on whether PermittedSelection holds the matching browse type.
                if (BoxClient.IsDirectory(item))
                    return new BoxViewerItemFolder(item) { CanSelect = PermittedSelection.Contains(BrowseTypes.FOLDER) };
                else
                    return new BoxViewerItemDocument(item) { CanSelect = PermittedSelection.Contains(BrowseTypes.DOCUMENT) };
            }
            return null;
        }

        /// <summary>
        /// Uses the current navigation flags, which both start false, so the first menu built holds
        /// only Refresh.
        /// </summary>
        private List<IViewerContextMenuViewModel> MakeViewerContextMenu()
        {
            return MakeViewerContextMenu(_backPermitted, _forwardPermitted);
        }

        /// <summary>
        /// Entries come in the order Back, Forward, Refresh. Each command binds a Parent method
        /// when the menu is built, so this fails if no parent has been attached yet.
        /// </summary>
        private List<IViewerContextMenuViewModel> MakeViewerContextMenu(bool with_back = true, bool with_forward = true)
        {
            var items = new List<IViewerContextMenuViewModel>();

            if(with_back)
            {
                items.Add(new BoxViewerContextMenuViewModel
                {
                    Name = "Back",
                    ItemCommand = new DelegateCommand(Parent.NavigateBack),
                });
            }

            if (with_forward)
            {
                items.Add(new BoxViewerContextMenuViewModel
                {
                    Name = "Forward",
                    ItemCommand = new DelegateCommand(Parent.NavigateForward),
                });
            }

            items.Add(new BoxViewerContextMenuViewModel
            {
                Name = "Refresh",
                ItemCommand = new DelegateCommand(Parent.NavigateRefresh),
            });

            return items;
        }

        private bool _backPermitted = false;
        private bool _forwardPermitted = false;
        /// <summary>
        /// Cached menu, built on first read and rebuilt whenever a navigation flag changes.
        /// </summary>
        private List<IViewerContextMenuViewModel> _viewerContextItems;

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
        /// Copies the cached menu so that adding the folder-creation entry leaves the cache
        /// untouched. That entry appears only for folder and root items and creates the folder
        /// under the item passed in.
        /// </summary>
        public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
        {
            var items = new List<IViewerContextMenuViewModel>(ViewerContextItems);

            if (browse_item.ContainerType == ContainerTypes.Folder || browse_item.ContainerType == ContainerTypes.Root)
            {
                items.Add(new BoxViewerContextMenuViewModel
                {
                    Name = "Create new folder",
                    ItemCommand = new AsyncDelegateCommand(async () => await CreateFolderAsync(browse_item).ConfigureAwait(false)),
                });
            }

            return items;
        }

        /// <summary>
        /// Items themselves get no context menu entries.
        /// </summary>
        public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
        {
            return new List<IViewerContextMenuViewModel>();
        }

        /// <summary>
        /// Rebuilds the cache at once so the next GetViewerContextMenu call reflects the new flag.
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
        /// Only an OK answer from the name dialog creates the folder under parent_item's Id and
        /// refreshes the view. Any other answer, or any failure, returns false. No cancellation
        /// token is passed to the create call.
        /// </summary>
        private async Task<bool> CreateFolderAsync(IViewerItem parent_item)
        {
            try
            {
                if (_context.GetService<IFormTools>().ShowInputBoxDialog("New folder name", "", out string name, "Enter a folder name", _context.OwnerWindowHandle) is ActionResult.OK)
                {
                    var result = await Client.CreateFolderAsync(name, parent_item.Id).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(result);

                    Parent.NavigateRefresh();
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
        /// The search runs inside the folder stored under FOLDER in the search contexts, or with a
        /// null folder id if there is none. A scope covering both folders and documents uses the
        /// general search; otherwise the folder-only or document-only search is used. A non-ISearch
        /// base object, or a scope with neither type, returns null.
        /// </summary>
        public async Task<List<IViewerItem>> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            List<IViewerItem> items = null;

            try 
            {
                if(browse_item.BaseObject is ISearch search)
                {
                    // When no folder context exists, TryGetValue leaves search_context null, so
                    // folder_id becomes null.
                    search.SearchContexts.TryGetValue(BrowseTypes.FOLDER, out var search_context);

                    var folder_id = search_context?.ContextId;

                    // if types are documents and folders
                    if (search.Scope.IsSupersetOf(new BrowseObjectDefinitions(BrowseTypes.FOLDER, BrowseTypes.DOCUMENT)))
                    {
                        var result = await Client.SearchAsync(search.SearchTerm, folder_id, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(result);

                        items = result.Value.Select(x => FromObject(x)).ToList();
                    }
                    // if the types are only these 2 specific ones we can use specific searches
                    else if (search.Scope.Contains(BrowseTypes.FOLDER))
                    {
                        var result = await Client.SearchFoldersAsync(search.SearchTerm, folder_id, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(result);

                        items = result.Value.Select(x => FromObject(x)).ToList();
                    }
                    else if (search.Scope.Contains(BrowseTypes.DOCUMENT))
                    {
                        var result = await Client.SearchDocumentsAsync(search.SearchTerm, folder_id, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(result);

                        items = result.Value.Select(x => FromObject(x)).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return items;
        }

        /// <summary>
        /// The scope offered is always the permitted selection, whatever context is passed.
        /// </summary>
        public Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext browse_item, CancellationToken cancellation_token = default)
        {
            return Task.FromResult(PermittedSelection);
        }

        #endregion
    }

    /// <summary>
    /// Settable holder for a menu entry's label and the command it runs.
    /// </summary>
    public class BoxViewerContextMenuViewModel : IViewerContextMenuViewModel
    {
        public string Name { get; set; }
        public System.Windows.Input.ICommand ItemCommand { get; set; }
    }

}
