/*
 * Connects a generic browse window to an iManage Work REST client. It supplies a fixed set of root
 * nodes, loads the children of whichever node the window expands, rebuilds the chain of nodes
 * leading to a starting folder, runs searches scoped by the node being searched, and builds the
 * context menus. Every API model that comes back is wrapped as a viewer item by FromObject, which
 * sets CanSelect from the PermittedSelection set given at construction. The async loaders catch
 * their own failures and report them through LogException, so callers get an empty or partly
 * filled list instead of an exception. AttachParent must be called before any menu is built or
 * folder created, because those use Parent for navigation and refresh.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.iManageWork;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using PriraTor.Connectors.iManageWork.Extensions;
using MessageBox = System.Windows.MessageBox;

namespace PriraTor.Connectors.iManageWork.UI;

/// <summary>
/// Fills the base, search and multi-root mediator roles for one browse window. The back/forward
/// flags and the cached menu below belong to that one instance.
/// </summary>
public class iManageBrowseWindowMediator : IBrowseWindowBaseMediator, IBrowseWindowSearchMediator, IBrowseWindowMultiRootMediator
{
    /// <summary>
    /// Provides the logger used by LogException, the service lookup for the input dialog, and the
    /// owner window handle for that dialog.
    /// </summary>
    private IContext _context { get; }
    internal IRestClient Client { get; }
    /// <summary>
    /// Passed to the recent-matters and my-matters calls, both when browsing and when searching.
    /// </summary>
    internal string UserId { get; }

    /// <summary>
    /// Stays null until AttachParent runs. Menu commands and the refresh after folder creation call
    /// into it.
    /// </summary>
    public IBrowseWindowPresenter Parent { get; private set; }
    /// <summary>
    /// Drives each item's CanSelect in FromObject. It also decides whether folder listings include
    /// documents at all.
    /// </summary>
    public BrowseObjectDefinitions PermittedSelection { get; }

    public string WindowTitle { get; } = "iManage Work Browse Window";

    public iManageBrowseWindowMediator(IContext context, IRestClient client, string user_id, params BrowseObjectDefinition[] args)
    {
        _context = context;
        UserId   = user_id;
        Client   = client;

        // With no definitions passed, args is an empty array, not null, so BrowseTypes receives an
        // empty set.
        var target_array = args as IBrowseObjectDefinition[];
        PermittedSelection = new BrowseTypes(target_array);
    }

    public void AttachParent(IBrowseWindowPresenter parent)
    {
        Parent = parent;
    }

    /// <summary>
    /// Returns the chain of nodes from a root down to root_folder_id so the window can open there.
    /// A workspace id yields [Clients root, its client, the workspace]. A folder id walks the path
    /// from GetFolderPathAsync: for path [workspace W, folder A, folder B] the result is [Clients
    /// root, client of W, W, A, B]. If a call fails partway, the items added before the failure are
    /// still returned.
    /// </summary>
    public async Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default)
    {
        var viewer_items = new List<IViewerItem>();

        try
        {
            if (root_folder_id != null)
            {
                // This check takes an extra round trip, and it decides between fetching a single
                // workspace and walking a folder path.
                if (await Client.IsWorkspaceAsync(root_folder_id, cancellation_token).ConfigureAwait(false))
                {
                    // is workspace
                    var workspace_result = await Client.GetWorkspaceAsync(root_folder_id, cancellation_token).ConfigureAwait(false);
                    // The workspace's Custom1 value is looked up as custom attribute 1, which is
                    // how this class models clients elsewhere too.
                    var client_result = await Client.GetCustomAttributeAsync(1, workspace_result.Data.Custom1, cancellation_token).ConfigureAwait(false);
                    viewer_items.Add(new iManageViewerItemRoot(BrowseTypes.ROOT_CLIENTS));
                    viewer_items.Add(FromObject(client_result.Data));
                    viewer_items.Add(FromObject(workspace_result.Data));
                }
                else
                {
                    // is folder
                    var get_folder_path_result = await Client.GetFolderPathAsync(root_folder_id, cancellation_token).ConfigureAwait(false);
                    var path = get_folder_path_result.Data;

                    // Ensures the Clients root and client nodes are added only before the first
                    // workspace on the path, not before any later ones.
                    var top_level = true;

                    foreach (var ff in path)
                    {
                        // Path entries with no WsType are skipped. Entries whose type is neither
                        // Workspace nor Folder add nothing either.
                        if (ff.WsType != null)
                        {
                            switch ((WsType)ff.WsType)
                            {
                                case WsType.Workspace:
                                    var workspace_result = await Client.GetWorkspaceAsync((string)ff.Id, cancellation_token).ConfigureAwait(false);
                                    var client_result = await Client.GetCustomAttributeAsync(1, workspace_result.Data.Custom1, cancellation_token).ConfigureAwait(false);
                                    if (top_level)
                                    {
                                        viewer_items.Add(new iManageViewerItemRoot(BrowseTypes.ROOT_CLIENTS));
                                        viewer_items.Add(FromObject(client_result.Data));
                                        top_level = false;
                                    }

                                    viewer_items.Add(FromObject(workspace_result.Data));
                                    break;

                                case WsType.Folder:
                                    var folder_result = await Client.GetFolderAsync((string)ff.Id, cancellation_token).ConfigureAwait(false);
                                    viewer_items.Add(FromObject(folder_result.Data));
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                var item = new iManageViewerItemRoot(BrowseTypes.ROOT_RECENT_MATTERS);
                // The list is still empty here, so inserting at 0 gives the single-item list
                // [Recent matters root].
                viewer_items.Insert(0, item);
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }

        return viewer_items;
    }

    /// <summary>
    /// Loads the children of an expanded node, with one branch per node kind. Root nodes pick their
    /// API call by Tag. Any root tag not matched below, or any other item type, leaves values null,
    /// and the method then returns an empty list.
    /// </summary>
    public async Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
    {
        List<IViewerItem> values = null;

        try
        {
            switch (browse_item)
            {
                case iManageViewerItemRoot rt:
                {
                    // Each root branch ends with break, so only the first matching tag runs. Each
                    // one maps the response models through FromObject.
                    if (rt.Tag == BrowseTypes.ROOT_RECENT_MATTERS)
                    {
                        var response = await Client.GetRecentMattersAsync(UserId, cancellation_token).ConfigureAwait(false);
                        values = response.Data.Select(x => FromObject(x)).ToList();
                        break;
                    }

                    if (rt.Tag == BrowseTypes.ROOT_RECENT_CLIENTS)
                    {
                        var response = await Client.GetRecentClientsAsync(cancellation_token).ConfigureAwait(false);
                        values = response.Data.Select(x => FromObject(x)).ToList();
                        break;
                    }

                    if (rt.Tag == BrowseTypes.ROOT_MY_MATTERS)
                    {
                        var response = await Client.GetMyMattersAsync(UserId, cancellation_token).ConfigureAwait(false);
                        values = response.Data.Select(x => FromObject(x)).ToList();
                        break;
                    }

                    if (rt.Tag == BrowseTypes.ROOT_MATTERS)
                    {
                        var query_params = new WorkspacesQueryParams();
                        var response = await Client.ListWorkspacesAsync(query_params, cancellation_token).ConfigureAwait(false);
                        values = response.Data.Select(FromObject).ToList();
                        break;
                    }

                    if (rt.Tag == BrowseTypes.ROOT_CLIENTS)
                    {
                        // Clients are listed as values of custom attribute 1, matching the client
                        // lookup in GotoRootFolderAsync.
                        var response = await Client.SearchCustomAttributesAsync(1, new CustomsQueryParams(), "", cancellation_token).ConfigureAwait(false);
                        values = response.Data.Select(x => FromObject(x)).ToList();
                        break;
                    }

                    if (rt.Tag == BrowseTypes.ROOT_FAVOURITES)
                    {
                        var response = await Client.GetFavouritesAsync(cancellation_token).ConfigureAwait(false);
                        values = response.Data.Select(x => FromObject(x)).ToList();
                    }

                    break;
                }
                case iManageViewerItemCustom custom:
                {
                    var qp = new WorkspacesQueryParams();
                    // A client filters workspaces on Custom1 and a matter on Custom2 and its
                    // client's Custom1. Any other custom tag searches with no filter.
                    if (custom.Tag == BrowseTypes.CLIENT)
                    {
                        qp.Custom1 = custom.Id;
                    }
                    else if (custom.Tag == BrowseTypes.MATTER)
                    {
                        // For a matter, BaseObject must be a Custom, otherwise the cast throws and
                        // the failure is logged. A matter with no Parent filters on Custom2 alone.
                        qp.Custom1 = ((Custom)custom.BaseObject).Parent?.Id;
                        qp.Custom2 = custom.Id;
                    }

                    var response = await Client.SearchWorkspacesAsync(qp, cancellation_token).ConfigureAwait(false);
                    values = response.Data.Select(FromObject).ToList();
                    break;
                }
                case iManageViewerItemWorkspace workspace:
                {
                    // Only the first page is requested. Items holds whatever that single call
                    // loaded.
                    var query_params = new PaginationOptions { Limit = null, IncludeTotal = false };
                    var folders_collection = Client.GetWorkspaceSubfoldersAsync(workspace.Id, query_params);
                    await folders_collection.GetFirstPageAsync(cancellation_token).ConfigureAwait(false);
                    values = folders_collection.Items.Select(FromObject).ToList();
                    break;
                }
                case iManageViewerItemFolder folder:
                {
                    // Documents are excluded unless DOCUMENT is selectable, so a folder-only
                    // browse never lists documents.
                    var query_params = new FolderChildrenQueryParams
                    {
                        IncludeFolders = true,
                        ExcludeDocs = !PermittedSelection.Contains(BrowseTypes.DOCUMENT)
                    };

                    var response = await Client.GetFolderChildrenAsync(folder.Id, query_params, cancellation_token).ConfigureAwait(false);
                    values = response.Data.Select(x => FromObject(x)).ToList();
                    break;
                }
            }
        }
        catch (ApiException sdk_ex)
        {
            LogException(sdk_ex);
        }
        catch (Exception ex)
        {
            LogException(ex);
        }

        // A null result comes from an unmatched node type, an unmatched root tag or a caught
        // exception. All three give the caller an empty list.
        return values ?? new List<IViewerItem>();
    }

    /// <summary>
    /// Cancellation is logged at debug level and shows no dialog, because a cancelled load is not
    /// an error. An AggregateException is flattened and its first inner exception reported.
    /// Anything else is logged as a warning and shown in a modal error box.
    /// </summary>
    public void LogException(Exception ex)
    {
        if (ex is OperationCanceledException)
        {
            _context.Logger.LogDebug(ex, ex.ToString());
            return;
        }

        if (ex is AggregateException aex)
        {
            ex = aex.Flatten().InnerException;
        }

        _context.Logger.LogWarning(ex, ex.ToString());
        MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
    }

    /// <summary>
    /// Turns an API model into a viewer item. Shortcuts and tabs become the same item types as
    /// their targets, and an email becomes a document item. CanSelect is true only when that kind
    /// is in PermittedSelection. Any other model type returns null.
    /// </summary>
    public IViewerItem FromObject(object obj)
    {
        switch (obj)
        {
            case Custom custom:
                return new iManageViewerItemCustom(custom) {CanSelect = PermittedSelection.Contains(BrowseTypes.CUSTOM)};
            case Workspace workspace:
                return new iManageViewerItemWorkspace(workspace) {CanSelect = PermittedSelection.Contains(BrowseTypes.WORKSPACE)};
            case WorkspaceShortcut workspace:
                return new iManageViewerItemWorkspace(workspace) {CanSelect = PermittedSelection.Contains(BrowseTypes.WORKSPACE)};
            case Folder folder:
                return new iManageViewerItemFolder(folder) {CanSelect = PermittedSelection.Contains(BrowseTypes.FOLDER)};
            case Tab folder:
                return new iManageViewerItemFolder(folder) {CanSelect = PermittedSelection.Contains(BrowseTypes.FOLDER)};
            case FolderShortcut folder:
                return new iManageViewerItemFolder(folder) {CanSelect = PermittedSelection.Contains(BrowseTypes.FOLDER)};
            case Document document:
                return new iManageViewerItemDocument(document) {CanSelect = PermittedSelection.Contains(BrowseTypes.DOCUMENT)};
            case DocumentShortcut doc:
                return new iManageViewerItemDocument(doc) {CanSelect = PermittedSelection.Contains(BrowseTypes.DOCUMENT)};
            case Email email:
                return new iManageViewerItemDocument(email) {CanSelect = PermittedSelection.Contains(BrowseTypes.DOCUMENT)};
        }

        return null;
    }

    /// <summary>
    /// Builds the menu from the current back and forward flags. It is used for the lazy first build
    /// of the cache.
    /// </summary>
    List<IViewerContextMenuViewModel> MakeViewerContextMenu()
    {
        return MakeViewerContextMenu(_backPermitted, _forwardPermitted);
    }

    /// <summary>
    /// Back and Forward appear only when permitted, and Refresh always appears. Each command binds
    /// to a Parent method at build time, so Parent must already be attached.
    /// </summary>
    List<IViewerContextMenuViewModel> MakeViewerContextMenu(bool with_back = true, bool with_forward = true)
    {
        var items = new List<IViewerContextMenuViewModel>();

        if (with_back)
        {
            items.Add(new iManageViewerContextMenuViewModel
            {
                Name = "Back",
                ItemCommand = new DelegateCommand(Parent.NavigateBack)
            });
        }

        if (with_forward)
        {
            items.Add(new iManageViewerContextMenuViewModel
            {
                Name = "Forward",
                ItemCommand = new DelegateCommand(Parent.NavigateForward)
            });
        }

        items.Add(new iManageViewerContextMenuViewModel
        {
            Name = "Refresh",
            ItemCommand = new DelegateCommand(Parent.NavigateRefresh)
        });

        return items;
    }

    /// <summary>
    /// Both flags start false, so the first menu holds only Refresh until the window reports that
    /// history exists.
    /// </summary>
    private bool _backPermitted = false;
    private bool _forwardPermitted = false;
    /// <summary>
    /// A cached shared menu. It is rebuilt whenever either flag changes.
    /// </summary>
    private List<IViewerContextMenuViewModel> _viewerContextItems;

    private List<IViewerContextMenuViewModel> ViewerContextItems => _viewerContextItems ??= MakeViewerContextMenu();

    public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
    {
        // Copies the cache so that adding the folder item changes only this result, not later
        // menus.
        var context = new List<IViewerContextMenuViewModel>(ViewerContextItems);

        // Only folder-type containers offer folder creation. CreateFolderAsync then further limits
        // this to workspace and folder tags.
        if (browse_item.ContainerType == ContainerTypes.Folder)
        {
            context.Add(new iManageViewerContextMenuViewModel
            {
                Name = "Create new folder",
                ItemCommand = new AsyncDelegateCommand(async () => await CreateFolderAsync(browse_item).ConfigureAwait(false))
            });
        }

        return context;
    }

    public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
    {
        // Items never get their own context menu; the result is always empty.
        return new List<IViewerContextMenuViewModel>();
    }

    public void UpdateBackPermitted(bool permitted)
    {
        _backPermitted = permitted;
        // The menu is rebuilt at once so the next GetViewerContextMenu reflects the new flag.
        _viewerContextItems = MakeViewerContextMenu();
    }

    public void UpdateForwardPermitted(bool permitted)
    {
        _forwardPermitted = permitted;
        _viewerContextItems = MakeViewerContextMenu();
    }

    /// <summary>
    /// Prompts for a name and creates a folder under a workspace or folder item, then refreshes the
    /// view. It returns true only after a successful create. A disallowed tag, a dialog not
    /// confirmed with OK, or a caught failure returns false.
    /// </summary>
    private async Task<bool> CreateFolderAsync(IViewerItem parent_item)
    {
        try
        {
            var permitted = new BrowseTypes(BrowseTypes.WORKSPACE
                                          , BrowseTypes.FOLDER
                                           );

            // The tag check runs before the dialog, so no prompt appears for clients, matters or
            // roots.
            if (!permitted.Contains(parent_item.Tag))
            {
                return false;
            }

            if (_context.GetService<IFormTools>().ShowInputBoxDialog("New folder name", "", out var folder_name, "Enter a folder name", _context.OwnerWindowHandle) == ActionResult.OK)
            {
                switch (parent_item)
                {
                    case iManageViewerItemWorkspace workspace:
                        // BaseObject is cast to the model type expected by the create call; a
                        // mismatch throws and is logged.
                        await Client.CreateFolderAsync((Workspace) workspace.BaseObject, new UploadFolder
                        {
                            Name = folder_name
                        }).ConfigureAwait(false);

                        break;
                    case iManageViewerItemFolder folder:
                        await Client.CreateFolderAsync((Folder) folder.BaseObject, new UploadFolder
                        {
                            Name = folder_name
                        }).ConfigureAwait(false);

                        break;
                }

                // Refreshes so the window reloads the parent and shows the new folder.
                Parent.NavigateRefresh();
                return true;
            }
        }
        catch (ApiException sdk_ex)
        {
            LogException(sdk_ex);
        }
        catch (Exception ex)
        {
            LogException(ex);
        }

        return false;
    }

    /// <summary>
    /// The six roots are fixed and returned in display order without any API call.
    /// </summary>
    public Task<List<IViewerItem>> GetRootsAsync(CancellationToken cancellation_token = default)
    {
        return Task.FromResult(new List<IViewerItem>
        {
            new iManageViewerItemRoot(BrowseTypes.ROOT_RECENT_CLIENTS)
          , new iManageViewerItemRoot(BrowseTypes.ROOT_RECENT_MATTERS)
          , new iManageViewerItemRoot(BrowseTypes.ROOT_MY_MATTERS)
          , new iManageViewerItemRoot(BrowseTypes.ROOT_CLIENTS)
          , new iManageViewerItemRoot(BrowseTypes.ROOT_MATTERS)
          , new iManageViewerItemRoot(BrowseTypes.ROOT_FAVOURITES)
        });
    }

    /// <summary>
    /// Searches using the ISearch carried by the item's BaseObject. Any other object yields an
    /// empty list. Scope is checked in the order client, matter, workspace, folder, document, and
    /// the first match alone runs. Context ids missing from SearchContexts stay null, so they add
    /// no filter.
    /// </summary>
    public async Task<List<IViewerItem>> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
    {
        List<IViewerItem> values = null;

        try
        {
            if (browse_item.BaseObject is ISearch context)
            {
                context.SearchContexts.TryGetValue(BrowseTypes.CLIENT, out var client_context);
                context.SearchContexts.TryGetValue(BrowseTypes.MATTER, out var matter_context);
                context.SearchContexts.TryGetValue(BrowseTypes.WORKSPACE, out var workspace_context);
                context.SearchContexts.TryGetValue(BrowseTypes.FOLDER, out var folder_context);

                string client_id = client_context?.ContextId;
                string matter_id = matter_context?.ContextId;
                string workspace_id = workspace_context?.ContextId;
                string folder_id = folder_context?.ContextId;

                // The client search passes the term unchanged, with no trailing asterisk.
                if (context.Scope.Contains(BrowseTypes.CLIENT))
                {
                    var qp = new CustomsQueryParams
                    {
                        Query = context.SearchTerm
                    };

                    var response = await Client.SearchCustomAttributesAsync(1, qp, "", cancellation_token).ConfigureAwait(false);
                    values = response.Data.Select(x => FromObject(x)).ToList();
                    return values;
                }

                if (context.Scope.Contains(BrowseTypes.MATTER))
                {
                    // The matter search matches the term against name or description. The term
                    // gets a trailing asterisk, as in the workspace, folder and document searches
                    // below.
                    var qp = new WorkspacesQueryParams
                    {
                        NameOrDescription = context.SearchTerm + "*"
                    };

                    var response = await Client.SearchWorkspacesAsync(qp, cancellation_token).ConfigureAwait(false);
                    values = response.Data.Select(FromObject).ToList();
                    return values;
                }

                if (context.Scope.Contains(BrowseTypes.WORKSPACE))
                {
                    // Within My matters or Recent matters, the full list is fetched and filtered
                    // in memory by a case-insensitive prefix of Name. For example, the term "ab"
                    // keeps "Abbott v Smith". These contexts take priority over the client and
                    // matter filters.
                    if (context.SearchContexts.ContainsKey(BrowseTypes.ROOT_MY_MATTERS))
                    {
                        var my_matters_response = await Client.GetMyMattersAsync(UserId, cancellation_token).ConfigureAwait(false);
                        values = my_matters_response.Data.Where(x => x.Name.StartsWith(context.SearchTerm, StringComparison.CurrentCultureIgnoreCase)).Select(FromObject).ToList();
                        return values;
                    }

                    if (context.SearchContexts.ContainsKey(BrowseTypes.ROOT_RECENT_MATTERS))
                    {
                        var recent_matters_response = await Client.GetRecentMattersAsync(UserId, cancellation_token).ConfigureAwait(false);
                        values = recent_matters_response.Data.Where(x => x.Name.StartsWith(context.SearchTerm, StringComparison.CurrentCultureIgnoreCase)).Select(FromObject).ToList();
                        return values;
                    }

                    // Outside those two roots, the server search narrows by client and matter ids
                    // when a context supplied them.
                    var qp = new WorkspacesQueryParams
                    {
                        Name = context.SearchTerm + "*"
                      , Custom1 = client_id
                      , Custom2 = matter_id
                    };

                    var response = await Client.SearchWorkspacesAsync(qp, cancellation_token).ConfigureAwait(false);
                    values = response.Data.Select(FromObject).ToList();
                    return values;
                }

                if (context.Scope.Contains(BrowseTypes.FOLDER))
                {
                    var qp = new FoldersQueryParams
                    {
                        Name = context.SearchTerm + "*"
                      , Custom1 = client_id
                      , Custom2 = matter_id
                    };

                    // The folder search is limited to workspace_id, which may be null when no
                    // workspace context exists.
                    var response = await Client.SearchFoldersAsync(qp, workspace_id, cancellation_token).ConfigureAwait(false);
                    values = response.Data.Select(x => FromObject(x)).ToList();
                    return values;
                }

                if (context.Scope.Contains(BrowseTypes.DOCUMENT))
                {
                    // ContainerId uses the folder id, falling back to the workspace id when no
                    // folder id is available.
                    var qp = new DocumentsQueryParams
                    {
                        Name = context.SearchTerm + "*"
                      , Custom1 = client_id
                      , Custom2 = matter_id
                      , ContainerId = folder_id.NullIfEmpty() ?? workspace_id.NullIfEmpty()
                    };

                    var response = await Client.SearchDocumentsAsync(qp, cancellation_token).ConfigureAwait(false);
                    values = response.Data.Select(x => FromObject(x)).ToList();
                }
            }
        }
        catch (ApiException sdk_ex)
        {
            LogException(sdk_ex);
        }
        catch (Exception ex)
        {
            LogException(ex);
        }

        return values ?? new List<IViewerItem>();
    }

    /// <summary>
    /// Picks what a search from a given context looks for. With a ContextId set, it chooses the
    /// level below the context: a workspace searches folders, a folder searches documents, a client
    /// or matter searches workspaces, and the Matters root searches matters. Without a ContextId,
    /// or for an unlisted context, the scope is the context tag itself. The result is always a
    /// completed task.
    /// </summary>
    public Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext context_item, CancellationToken cancellation_token = default)
    {
        var item = context_item;
        var scope = item.Context;

        if (!string.IsNullOrEmpty(item.ContextId))
        {
            if (item.Context == BrowseTypes.ROOT_RECENT_CLIENTS)
            {
                scope = BrowseTypes.CLIENT;
            }
            else if (item.Context == BrowseTypes.ROOT_RECENT_MATTERS)
            {
                scope = BrowseTypes.WORKSPACE;
            }
            else if (item.Context == BrowseTypes.ROOT_CLIENTS)
            {
                scope = BrowseTypes.CLIENT;
            }
            else if (item.Context == BrowseTypes.ROOT_MY_MATTERS)
            {
                scope = BrowseTypes.WORKSPACE;
            }
            else if (item.Context == BrowseTypes.ROOT_MATTERS)
            {
                scope = BrowseTypes.MATTER;
            }
            else if (item.Context == BrowseTypes.CLIENT)
            {
                scope = BrowseTypes.WORKSPACE;
            }
            else if (item.Context == BrowseTypes.MATTER)
            {
                scope = BrowseTypes.WORKSPACE;
            }
            else if (item.Context == BrowseTypes.WORKSPACE)
            {
                scope = BrowseTypes.FOLDER;
            }
            else if (item.Context == BrowseTypes.FOLDER)
            {
                scope = BrowseTypes.DOCUMENT;
            }
        }

        return Task.FromResult<IBrowseObjectDefinitions>(new BrowseTypes(scope));
    }
}
