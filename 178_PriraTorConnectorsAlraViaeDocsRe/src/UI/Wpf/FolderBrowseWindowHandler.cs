/*
 * Connects a generic browse window to an eDOCS REST client so a user can pick folders, workspaces
 * and documents. The window's presenter attaches itself through AttachParent and then drives this
 * handler: GetRootsAsync supplies fixed tabs, GetDataAsync lists whatever tab, folder or workspace
 * is opened, and SearchAsync turns a typed term into a search request. FromObject wraps raw Item
 * results in view models, and GetItemFromBrowseObject unwraps them again. The presenter reports
 * its history state through UpdateBackPermitted and UpdateForwardPermitted, and the background
 * context menu reads that state.
 */
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Models;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.ViewModels;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using AlraVia.eDocs.RestApi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Wpf
{
    internal class FolderBrowseWindowHandler : IBrowseWindowBaseMediator, IBrowseWindowMultiRootMediator, IBrowseWindowSearchMediator
    {
        #region "Properties"

        public EdocsClient Client { get; }

        public ILogger Logger { get; }

        /// <summary>
        /// Stays null until AttachParent runs. GetViewerContextMenu dereferences it for the Refresh
        /// entry on every call, so the presenter must attach before it asks for a menu.
        /// </summary>
        public IBrowseWindowPresenter Parent { get; private set; }

        /// <summary>
        /// Built from the constructor arguments. GetDataAsync uses it to decide whether documents
        /// are listed, and GetSearchScopeAsync hands it out as the search scope.
        /// </summary>
        public BrowseObjectDefinitions PermittedSelection { get; }

        /// <summary>
        /// Changed only by UpdateBackPermitted; when true, GetViewerContextMenu adds a Back entry.
        /// </summary>
        public bool CanNavigateBack { get; private set; }

        /// <summary>
        /// Changed only by UpdateForwardPermitted; when true, GetViewerContextMenu adds a Forward
        /// entry.
        /// </summary>
        public bool CanNavigateForward { get; private set; }

        public string WindowTitle => "eDOCS DM - Folder Browse";

        #endregion

        #region "Constructors"

        public FolderBrowseWindowHandler(ILogger logger, EdocsClient client, params IBrowseObjectDefinition[] args)
        {
            Client = client ?? throw new ArgumentNullException(nameof(client));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // The arguments are params, so a call that passes none yields an empty set;
            // GetDataAsync then filters documents out of every listing.
            PermittedSelection = new BrowseTypes(args);
        }

        #endregion

        #region "Parent Passthroughs"

        public void AttachParent(IBrowseWindowPresenter parent)
        {
            Parent = parent;
        }

        #endregion

        #region "Browse Window Mediator Implementation"

        /// <summary>
        /// Item results are matched on their Type string, for example "workspaces" becomes a
        /// WorkspaceItemViewModel. Any type other than documents or workspaces falls through to
        /// FolderItemViewModel, so unknown types open like folders. Every Item is marked selectable
        /// whatever PermittedSelection holds.
        /// </summary>
        public IViewerItem FromObject(object obj)
        {
            switch (obj)
            {
                case FolderBrowseTabInfo f:
                    return new TabItemViewModel(f);

                case Item i:
                    switch (i.Type)
                    {
                        case "documents":
                            return new DocumentItemViewModel(i) { CanSelect = true };
                        case "workspaces":
                            return new WorkspaceItemViewModel(i) { CanSelect = true };
                        case "folders":
                        default:
                            return new FolderItemViewModel(i) { CanSelect = true };
                    }
            }

            throw new Exception($"Object type is not supported: Type={obj.GetType().Name}");
        }

        /// <summary>
        /// Reverses FromObject for the three Item-backed view models; tab view models are not Items
        /// and throw here.
        /// </summary>
        public Item GetItemFromBrowseObject(IViewerItem browse_item)
        {
            switch (browse_item)
            {
                case DocumentItemViewModel doc:
                    return (Item)doc.BaseObject;
                case FolderItemViewModel folder:
                    return (Item)folder.BaseObject;
                case WorkspaceItemViewModel workspace:
                    return (Item)workspace.BaseObject;
            }

            throw new ArgumentException("Browse item not supported");
        }

        public async Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            ListResponse<Item> items = null;
            switch (browse_item)
            {
                case TabItemViewModel t:
                    Logger.LogInformation($"Getting contents of folder '{t.Id}'");
                    // Tabs, folders and workspaces all use the same folder listing call with the
                    // fixed arguments 0 and 250. For a root tab, the id is the tab's string id,
                    // such as "checkedout". Task.Run starts the call on a thread-pool thread.
                    items = await Task.Run(() => Client.FoldersByIdGetAsync(t.Id, Client.ConnectionInfo.Library, 0, 250, null, null, null, null, cancellation_token));
                    break;
                case FolderItemViewModel f:
                    Logger.LogInformation($"Getting contents of folder '{f.Id}'");
                    items = await Task.Run(() => Client.FoldersByIdGetAsync(f.Id, Client.ConnectionInfo.Library, 0, 250, null, null, null, null, cancellation_token));
                    break;
                case WorkspaceItemViewModel w:
                    Logger.LogInformation($"Getting contents of workspace '{w.Id}'");
                    items = await Task.Run(() => Client.FoldersByIdGetAsync(w.Id, Client.ConnectionInfo.Library, 0, 250, null, null, null, null, cancellation_token));
                    break;
            }

            // Documents are removed only when DOCUMENT is not a permitted type. With only FOLDER
            // permitted, a listing of two documents and one folder shrinks to the folder alone.
            if (items.List != null && !PermittedSelection.Contains(BrowseTypes.DOCUMENT))
            {
                // Remove documents from the list if they should not be shown
                items.List = items.List.Where(item => item.Type != "documents").ToList();
            }

            // A response with no list gives an empty result rather than null.
            return items.List?.Select(FromObject).ToList() ?? new List<IViewerItem>();
        }

        /// <summary>
        /// Back and Forward appear only after the presenter has reported them permitted, while
        /// Refresh is always present. Each entry calls straight into the attached parent.
        /// </summary>
        public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
        {
            var menu = new List<IViewerContextMenuViewModel>();

            if (CanNavigateBack)
            {
                menu.Add(new ContextMenuViewModel()
                {
                    Name = "Back",
                    ItemCommand = new DelegateCommand(Parent.NavigateBack)
                });
            }

            if (CanNavigateForward)
            {
                menu.Add(new ContextMenuViewModel()
                {
                    Name = "Forward",
                    ItemCommand = new DelegateCommand(Parent.NavigateForward)
                });
            }

            menu.Add(new ContextMenuViewModel()
            {
                Name = "Refresh",
                ItemCommand = new DelegateCommand(Parent.NavigateRefresh)
            });

            return menu;
        }

        /// <summary>
        /// Items themselves never get a context menu.
        /// </summary>
        public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
        {
            return new List<IViewerContextMenuViewModel>();
        }

        /// <summary>
        /// The requested id is not used. The window is always reset to the single Recently Edited
        /// tab.
        /// </summary>
        public async Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default)
        {
            return new List<IViewerItem>()
            {
                new TabItemViewModel(new FolderBrowseTabInfo("recentedits", "Recently Edited")),
            };
        }

        public void LogException(Exception ex)
        {
            // Flattening nested aggregates and taking the first inner exception means the log and
            // the message box show the underlying cause.
            if (ex is AggregateException ae) ex = ae.Flatten().InnerException;
            Logger.LogWarning(ex, ex.ToString());
            // Shows a modal Windows Forms box, so the caller blocks until the user dismisses it.
            System.Windows.Forms.MessageBox.Show(ex.Message, "Browse Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }

        public void UpdateBackPermitted(bool permitted)
        {
            CanNavigateBack = permitted;
        }

        public void UpdateForwardPermitted(bool permitted)
        {
            CanNavigateForward = permitted;
        }

        #endregion

        #region "Multi-Root Browse Window Mediator Implementation"

        /// <summary>
        /// Three fixed tabs whose string ids are later sent as folder ids when a tab is opened in
        /// GetDataAsync.
        /// </summary>
        public async Task<List<IViewerItem>> GetRootsAsync(CancellationToken cancellation_token = default)
        {
            return new List<IViewerItem>()
            {
                new TabItemViewModel(new FolderBrowseTabInfo("recentedits", "Recently Edited")),
                new TabItemViewModel(new FolderBrowseTabInfo("public", "Public Folders")),
                new TabItemViewModel(new FolderBrowseTabInfo("checkedout", "Checked Out")),
            };
        }

        #endregion

        #region "Folder Search Implementation"

        public async Task<List<IViewerItem>> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            // Only items whose base object implements ISearch can be searched. Others, and blank
            // terms, return null rather than an empty list.
            if (browse_item.BaseObject is ISearch tab)
            {
                var term = tab.SearchTerm;
                if (string.IsNullOrEmpty(term))
                {
                    Logger.LogWarning("Search term is blank.");
                    return null;
                }

                var search = new SearchFormData();
                search.Criteria = new Dictionary<string, string>();

                // A term that parses as a whole number searches by document number, so "12345"
                // sets DOCNUM to 12345. Any other term searches by name and gets a trailing
                // wildcard unless it already has one: "report" becomes "report*", while "rep*rt"
                // stays as typed.
                if (long.TryParse(term, out long doc_number))
                {
                    search.Criteria.Add("DOCNUM", doc_number.ToString());
                }
                else
                {
                    if (!term.Contains('*')) { term += "*"; };
                    search.Criteria.Add("DOCNAME", term);
                }

                // A type filter is added only when the scope is exactly documents or exactly
                // folders. A mixed scope adds no ITEM_TYPE criterion.
                if (tab.Scope.SetEquals(new BrowseTypes(BrowseTypes.DOCUMENT)))
                {
                    search.Criteria.Add("ITEM_TYPE", "D");
                }
                else if (tab.Scope.SetEquals(new BrowseTypes(BrowseTypes.FOLDER)))
                {
                    search.Criteria.Add("ITEM_TYPE", "F");
                }

                // Uses the same fixed 0 and 250 arguments as the folder listing. A missing list
                // again becomes an empty result.
                var response = await Client.SearchesEvaluationPostAsync(Client.ConnectionInfo.Library, search, 0, 250, "DOCNAME", null, cancellation_token);
                return response.List?.Select(FromObject).ToList() ?? new List<IViewerItem>();
            }

            return null;
        }

        /// <summary>
        /// Ignores the context and offers the constructor's permitted types as the search scope.
        /// </summary>
        public async Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext context_item, CancellationToken cancellation_token = default)
        {
            return PermittedSelection;
        }
        #endregion
    }
}
