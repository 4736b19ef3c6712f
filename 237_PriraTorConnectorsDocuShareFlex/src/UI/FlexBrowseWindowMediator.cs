/*
 * Connects a remote folder-and-document client to a browse window. It builds the path from the top
 * folder down to a start folder, lists a folder's children, runs title searches, creates folders
 * and supplies context menus. Each client call returns a result object that
 * ThrowIfFailedOrCancelled turns into an exception. The method that made the call catches it and
 * passes it to LogException, so callers get back whatever was gathered rather than an exception.
 * FromObject maps the returned records to viewer items and marks each one selectable according to
 * PermittedSelection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Extensions.Logging;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.DocuShare.Flex.Library;
using PriraTor.Connectors.DocuShare.Flex.Library.Models;

namespace PriraTor.Connectors.DocuShare.Flex.UI
{
    /// <summary>
    /// Implements both the base browse contract and the search contract, so one instance serves
    /// navigation and search in the same window.
    /// </summary>
    public class FlexBrowseWindowMediator : IBrowseWindowBaseMediator, IBrowseWindowSearchMediator
    {
        #region IBrowseWindowMediator Members
        readonly IContext _context;
        internal IFlexClient Client { get; }
        public string WindowTitle { get; } = "DocuShare Flex Browse Window";
        public IBrowseWindowPresenter? Parent { get; private set; }
        public IBrowseObjectDefinitions PermittedSelection { get; }
        /// <summary>
        /// Set through UpdateBackPermitted and UpdateForwardPermitted; both start false, so a menu
        /// built before either is called holds only Refresh.
        /// </summary>
        bool _backPermitted = false;
        bool _forwardPermitted = false;
        /// <summary>
        /// Menu built from the two flags; stays null until first read through ViewerContextItems.
        /// </summary>
        List<IViewerContextMenuViewModel>? _viewerContextItems = null;

        public FlexBrowseWindowMediator(IContext context,
                                       IFlexClient client,
                                       params BrowseObjectDefinition[] args)
        {
            _context = context;
            Client = client;
            // The args become the set of selectable kinds, which FromObject and GetDataAsync check
            // for DOCUMENT and FOLDER and GetSearchScopeAsync returns unchanged.
            PermittedSelection = new BrowseTypes(args);
        }

        /// <summary>
        /// Must run before any menu is built or a folder is created, since those paths dereference
        /// Parent with the null-forgiving operator.
        /// </summary>
        public void AttachParent(IBrowseWindowPresenter parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Returns the path from the top folder down to the requested one. For example, if B's
        /// parent is A and A's parent has no parent, the loop inserts B and then A, and the root
        /// goes in last, giving root, A, B. A null or empty id starts at the folder named by
        /// GetRootInfoAsync. On failure the list may be empty.
        /// </summary>
        public async Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default)
        {
            List<IViewerItem> viewer_items = new();
            try
            {
                if (string.IsNullOrEmpty(root_folder_id))
                {
                    FlexClientResult<RootFolder> root_info = await Client.GetRootInfoAsync(cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(root_info);
                    root_folder_id = root_info.Value!.Id!;
                }
                FlexClientResult<Folder> folder_info = await Client.GetObjectInfoAsync<Folder>(root_folder_id, cancellation_token).ConfigureAwait(false);
                ThrowIfFailedOrCancelled(folder_info);
                Folder? current_folder = folder_info.Value;

                // Walks up the parent chain until a folder with no parent is reached; each
                // ancestor is inserted at index 0, so the list ends up ordered root first and the
                // requested folder last. A failed or cancelled lookup throws, so the path gathered
                // so far is returned.
                while (!string.IsNullOrEmpty(current_folder?.Containable?.Parent))
                {
                    DocuShareFlexViewerItemFolder folder_item = new(current_folder);
                    viewer_items.Insert(0, folder_item);
                    folder_info = await Client.GetObjectInfoAsync<Folder>(current_folder?.Containable?.Parent!, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(folder_info);
                    current_folder = folder_info.Value;
                }
                // The folder with no parent is wrapped as a root item rather than a folder item,
                // and GetDataAsync checks for that type.
                DocuShareFlexViewerItemRoot root_item = new(current_folder!);
                viewer_items.Insert(0, root_item);
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            return viewer_items;
        }

        /// <summary>
        /// Lists the children of a root or folder item; any other item type yields an empty list.
        /// Whether documents are requested depends on DOCUMENT being in PermittedSelection, passed
        /// as a flag to GetFolderChildrenAsync. Children whose class FromObject does not recognise
        /// are dropped by the Where filter.
        /// </summary>
        public async Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            List<IViewerItem>? folder_contents = null;
            try
            {
                bool documents_permitted = PermittedSelection!.Contains(BrowseTypes.DOCUMENT);

                if (browse_item is DocuShareFlexViewerItemRoot root_item)
                {
                    FlexClientResult<List<FoundObject>> folder_children = await Client.GetFolderChildrenAsync(root_item.Id, documents_permitted, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(folder_children);
                    folder_contents = folder_children.Value!
                        .Select(x => FromObject(x))
                        .Where(x => x != null)
                        .ToList()!;
                }
                else if (browse_item is DocuShareFlexViewerItemFolder folder_item)
                {
                    FlexClientResult<List<FoundObject>> folder_children = await Client.GetFolderChildrenAsync(folder_item.Id, documents_permitted, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(folder_children);
                    folder_contents = folder_children.Value!
                        .Select(x => FromObject(x))
                        .Where(x => x != null)
                        .ToList()!;
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            // Null when the item was neither kind or a call failed, so both cases end as an empty
            // list.
            return folder_contents ?? new();
        }

        /// <summary>
        /// Cancellation is checked before success, so a cancelled call raises
        /// OperationCanceledException rather than a general exception, and LogException then
        /// handles it quietly.
        /// </summary>
        private void ThrowIfFailedOrCancelled<T>(FlexClientResult<T> result)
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
        /// Cancellations are logged at debug level with no message. Every other exception is logged
        /// as a warning and shown in a modal error box. An AggregateException is flattened and its
        /// first inner exception reported, so the box shows the underlying cause rather than the
        /// wrapper text.
        /// </summary>
        public void LogException(Exception ex)
        {
            if (ex is OperationCanceledException)
            {
                _context.Logger.LogDebug(ex, ex.ToString());
            }
            else
            {
                if (ex is AggregateException agg)
                {
                    ex = agg.Flatten().InnerException!;
                }
                _context.Logger.LogWarning(ex, ex.ToString());
                _ = MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Typed Document and Folder models map directly, while a FoundObject is mapped by its
        /// Class string to one of the two kinds. Any other object or class gives null. CanSelect
        /// comes from PermittedSelection, so a folder in a document-only picker is still listed but
        /// cannot be picked.
        /// </summary>
        public IViewerItem? FromObject(object obj)
        {
            return obj switch
            {
                Document document => new DocuShareFlexViewerItemDocument(document)
                {
                    CanSelect = PermittedSelection!.Contains(BrowseTypes.DOCUMENT),
                },
                Folder folder => new DocuShareFlexViewerItemFolder(folder)
                {
                    CanSelect = PermittedSelection!.Contains(BrowseTypes.FOLDER),
                },
                FoundObject found => found.Class switch
                {
                    "com.xerox.xcm.falcon.Document" => new DocuShareFlexViewerItemDocument(found)
                    {
                        CanSelect = PermittedSelection!.Contains(BrowseTypes.DOCUMENT),
                    },
                    "com.xerox.xcm.falcon.Folder" => new DocuShareFlexViewerItemFolder(found)
                    {
                        CanSelect = PermittedSelection!.Contains(BrowseTypes.FOLDER),
                    },
                    _ => null
                },
                _ => null
            };
        }

        /// <summary>
        /// A call with no arguments binds here rather than to the overload with defaults, because
        /// C# prefers the candidate that needs no default values; the menu therefore reflects the
        /// stored flags.
        /// </summary>
        private List<IViewerContextMenuViewModel> MakeViewerContextMenu()
        {
            return MakeViewerContextMenu(_backPermitted, _forwardPermitted);
        }

        /// <summary>
        /// Adds Back and Forward only when their flags allow and always appends Refresh last; with
        /// back true and forward false the list is Back, Refresh. Each command calls the matching
        /// navigation method on Parent.
        /// </summary>
        private List<IViewerContextMenuViewModel> MakeViewerContextMenu(bool with_back = true, bool with_forward = true)
        {
            List<IViewerContextMenuViewModel> browse_items = new();

            if (with_back)
            {
                browse_items.Add(new DocuShareFlexViewerContextMenuViewModel
                {
                    Name = "Back",
                    ItemCommand = new DelegateCommand(Parent!.NavigateBack)
                });
            }
            if (with_forward)
            {
                browse_items.Add(new DocuShareFlexViewerContextMenuViewModel
                {
                    Name = "Forward",
                    ItemCommand = new DelegateCommand(Parent!.NavigateForward)
                });
            }

            browse_items.Add(new DocuShareFlexViewerContextMenuViewModel
            {
                Name = "Refresh",
                ItemCommand = new DelegateCommand(Parent!.NavigateRefresh)
            });

            return browse_items;
        }

        private List<IViewerContextMenuViewModel> ViewerContextItems
        {
            get
            {
                // Built lazily on first use and afterwards replaced only by the Update methods.
                _viewerContextItems ??= MakeViewerContextMenu();

                return _viewerContextItems;
            }
        }

        /// <summary>
        /// Copies the cached list before adding to it, so the per-item entry never enters the
        /// shared cache. Create new folder is offered only when the clicked item is a folder or the
        /// root.
        /// </summary>
        public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
        {
            List<IViewerContextMenuViewModel> browse_items = new(ViewerContextItems);

            if (browse_item.ContainerType == ContainerTypes.Folder || browse_item.ContainerType == ContainerTypes.Root)
            {
                browse_items.Add(new DocuShareFlexViewerContextMenuViewModel
                {
                    Name = "Create new folder",
                    ItemCommand = new AsyncDelegateCommand(async () =>
                    {
                        // The bool result is discarded; CreateFolderAsync already reports failures
                        // and refreshes on success.
                        _ = await CreateFolderAsync(browse_item).ConfigureAwait(false);
                    })
                });
            }
            return browse_items;
        }

        /// <summary>
        /// Item menus carry no entries; a new empty list is returned on each call.
        /// </summary>
        public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
        {
            List<IViewerContextMenuViewModel> browse_items = new();

            return browse_items;
        }

        /// <summary>
        /// The cache is rebuilt at once, so the next GetViewerContextMenu reflects the new flag.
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
        /// Shows an input dialog, passing the parent's name, and creates the folder under
        /// parent_item only when the dialog returns Yes, then refreshes the view. Returns true on
        /// creation. Returns false on cancel or on any failure, which LogException logs and shows.
        /// No cancellation token reaches the client here.
        /// </summary>
        private async Task<bool> CreateFolderAsync(IViewerItem parent_item)
        {
            try
            {
                const string folder_input_title = "New folder name";
                const string folder_input_label = "Enter a folder name";

                IFormTools form_tools = _context.GetService<IFormTools>();
                ActionResult action_result = form_tools.ShowInputBoxDialog(folder_input_title, parent_item.Name, out string folder_name, folder_input_label, _context.OwnerWindowHandle);
                if (action_result == ActionResult.Yes)
                {
                    FlexClientResult<string> result = await Client.CreateFolderAsync(parent_item.Id!, folder_name).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(result);
                    Parent!.NavigateRefresh();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            return false;
        }
        /// <summary>
        /// Runs a title search below the folder named by the FOLDER search context, with the count
        /// 200 passed to the client. The client call is chosen by Scope: both kinds, then folders
        /// only, then documents only. A scope with neither kind, or an item whose BaseObject is not
        /// a search, returns null.
        /// </summary>
        public async Task<List<IViewerItem>?> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            List<IViewerItem>? folder_contents = null;
            try
            {
                if (browse_item.BaseObject is ISearch search_item)
                {
                    // A missing FOLDER context leaves root_id null, and the client receives it
                    // unchanged.
                    _ = search_item.SearchContexts.TryGetValue(BrowseTypes.FOLDER, out ISearchContext? folder_search_context);
                    string? root_id = folder_search_context?.ContextId;
                    // Trailing asterisks are trimmed before one is appended, so "report" and
                    // "report**" both become "report*".
                    string search_term = $"{search_item.SearchTerm.TrimEnd('*')}*";
                    // Checked first because a scope holding both kinds would also match the
                    // single-kind branches below.
                    if (search_item.Scope.IsSupersetOf(new BrowseObjectDefinitions(BrowseTypes.FOLDER, BrowseTypes.DOCUMENT)))
                    {
                        List<SearchParameter> search_parameters = new()
                        {
                            new()
                            {
                                SearchType = SearchTypes.Title,
                                Term = search_term,
                            }
                        };
                        FlexClientResult<List<FoundObject>> results = await Client.SearchForFoldersOrDocumentsAsync(search_parameters, root_id, 200, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(results);
                        folder_contents = results.Value!
                            .Select(x => FromObject(x)!)
                            .ToList();
                    }
                    else if (search_item.Scope.Contains(BrowseTypes.FOLDER))
                    {
                        List<SearchParameter> search_parameters = new()
                        {
                            new()
                            {
                                SearchType = SearchTypes.Title,
                                Term = search_term,
                            }
                        };
                        FlexClientResult<List<PriraTor.Connectors.DocuShare.Flex.Library.Models.Folder>> results = await Client.SearchFoldersAsync(search_parameters, root_id, 200, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(results);
                        folder_contents = results.Value!
                            .Select(x => FromObject(x)!)
                            .ToList();
                    }
                    else if (search_item.Scope.Contains(BrowseTypes.DOCUMENT))
                    {
                        List<SearchParameter> search_parameters = new()
                        {
                            new()
                            {
                                SearchType = SearchTypes.Title,
                                Term = search_term,
                            }
                        };
                        FlexClientResult<List<PriraTor.Connectors.DocuShare.Flex.Library.Models.Document>> results = await Client.SearchDocumentsAsync(search_parameters, root_id, 200, cancellation_token).ConfigureAwait(false);
                        ThrowIfFailedOrCancelled(results);
                        folder_contents = results.Value!
                            .Select(x => FromObject(x)!)
                            .ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            return folder_contents!;
        }

        /// <summary>
        /// The scope is the permitted selection whatever the context item, returned without a
        /// client call.
        /// </summary>
        public Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext context_item, CancellationToken cancellation_token = default)
        {
            return Task.FromResult(PermittedSelection);
        }
        #endregion
    }
}
