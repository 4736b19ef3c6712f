/*
 * Serves a browse window presenter generated sample data: two roots, child lists of random length,
 * scoped search results and navigation context menus. The presenter calls AttachParent, then asks
 * for roots or children. GetDataAsync maps each parent item type to a child type, and FromObject
 * builds each child, marking it selectable only when its type is in PermittedSelection. Menu
 * commands call back into Parent, so AttachParent must run before any command is invoked. The back
 * and forward flags feed a cached menu list that each Update method rebuilds.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection.Metadata;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.Designer.Mediators
{

    public class DesignBrowseWindowMediator : IBrowseWindowBaseMediator, IBrowseWindowSearchMediator, IBrowseWindowMultiRootMediator
    {
        #region IBrowseWindowBase

        public IBrowseWindowPresenter Parent { get; private set; }
        public string WindowTitle { get; } = "Test Browse Window";
        public IBrowseObjectDefinitions PermittedSelection { get; }
        /// <summary>
        /// Both flags start false, so until an Update call the menu holds only Refresh.
        /// </summary>
        private bool _backPermitted = false;
        private bool _forwardPermitted = false;

        /// <summary>
        /// Stays null until ViewerContextItems is first read. Both Update methods replace it.
        /// </summary>
        private List<IViewerContextMenuViewModel> _viewerContextItems = null;
        #endregion

        #region DesignBrowseWindowMediator

        /// <summary>
        /// PermittedSelection is fixed here. It sets CanSelect on every generated item and is also
        /// returned as the search scope.
        /// </summary>
        public DesignBrowseWindowMediator(BrowseObjectDefinitions permitted_selection)
        {
            PermittedSelection = permitted_selection;
        }

        public void AttachParent(IBrowseWindowPresenter parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// root_folder_id is not used. The result always holds one new folder root, unless its
        /// construction throws; then the error is shown and an empty list is returned.
        /// </summary>
        public Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default)
        {
            List<IViewerItem> folders = new List<IViewerItem>();
            try
            {
                TestViewerItemFolderRoot root_folder = new TestViewerItemFolderRoot();
                folders.Insert(0, root_folder);
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            return Task.FromResult(folders);
        }

        /// <summary>
        /// A collection root yields collections, a folder root yields folders, and a collection or
        /// folder yields documents. Each list has 1 to 9 items. Any other item, documents included,
        /// gets an empty list. If building the list throws, the error is shown and null is returned
        /// instead.
        /// </summary>
        public Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            List<IViewerItem> folder_files = null;
            try
            {
                switch (browse_item)
                {
                    case TestViewerItemCollectionRoot _:
                        {
                            folder_files = GetRandomRange().Select(x => FromObject(DesignBrowseTypes.COLLECTION, x)).ToList();
                        }
                        break;
                    case TestViewerItemFolderRoot _:
                        {
                            folder_files = GetRandomRange().Select(x => FromObject(DesignBrowseTypes.FOLDER, x)).ToList();
                        }
                        break;
                    case TestViewerItemCollection _:
                        {
                            folder_files = GetRandomRange().Select(x => FromObject(DesignBrowseTypes.DOCUMENT, x)).ToList();
                        }
                        break;
                    case TestViewerItemFolder _:
                        {
                            folder_files = GetRandomRange().Select(x => FromObject(DesignBrowseTypes.DOCUMENT, x)).ToList();
                        }
                        break;
                    default:
                        {
                            folder_files = new List<IViewerItem>();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            return Task.FromResult(folder_files);
        }

        /// <summary>
        /// An AggregateException is flattened, and only its first inner exception's message is
        /// shown.
        /// </summary>
        public void LogException(Exception ex)
        {
            if (ex is AggregateException ae)
            {
                ex = ae.Flatten().InnerException;
            }
            System.Windows.MessageBox.Show(ex.Message, string.Empty, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

        /// <summary>
        /// Random.Next's upper bound is exclusive, so num_ids is 1 to 9, and ids start at 0. For
        /// example, 3 gives ids 0, 1 and 2. A new Random is made on each call.
        /// </summary>
        private IEnumerable<int> GetRandomRange()
        {
            // Generate a random number from 1 to 9 inclusive
            int num_ids = new Random().Next(1, 10);
            return Enumerable.Range(0, num_ids);
        }

        /// <summary>
        /// obj is matched with Equals against the three item constants. Anything else returns null,
        /// which would become a null entry in the caller's list.
        /// </summary>
        private IViewerItem FromObject(object obj, int id)
        {
            // this function creates an ViewerItem from a BrowseObjectDefinition
            if (obj.Equals(DesignBrowseTypes.COLLECTION))
            {
                return new TestViewerItemCollection(id) { CanSelect = PermittedSelection.Contains(DesignBrowseTypes.COLLECTION) };
            }
            else if (obj.Equals(DesignBrowseTypes.FOLDER))
            {
                return new TestViewerItemFolder(id) { CanSelect = PermittedSelection.Contains(DesignBrowseTypes.FOLDER) };
            }
            else if (obj.Equals(DesignBrowseTypes.DOCUMENT))
            {
                return new TestViewerItemDocument(id) { CanSelect = PermittedSelection.Contains(DesignBrowseTypes.DOCUMENT) };
            }
            return null;
        }

        /// <summary>
        /// Builds the menu lazily from the current flags and reuses it until an Update call
        /// replaces it.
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

        private List<IViewerContextMenuViewModel> MakeViewerContextMenu()
        {
            return MakeViewerContextMenu(_backPermitted, _forwardPermitted);
        }
        /// <summary>
        /// Order is Back, Forward, then Refresh, which is always present. Each lambda reads Parent
        /// when the command runs, not when the menu is built.
        /// </summary>
        private List<IViewerContextMenuViewModel> MakeViewerContextMenu(bool with_back = true, bool with_forward = true)
        {
            var viewer_context_items = new List<IViewerContextMenuViewModel>();
            if (with_back)
            {
                viewer_context_items.Add(new ViewerContextMenuViewModel { Name = "Back", ItemCommand = new DelegateCommand(() => Parent.NavigateBack()) });
            }

            if (with_forward)
            {
                viewer_context_items.Add(new ViewerContextMenuViewModel { Name = "Forward", ItemCommand = new DelegateCommand(() => Parent.NavigateForward()) });
            }
            viewer_context_items.Add(new ViewerContextMenuViewModel { Name = "Refresh", ItemCommand = new DelegateCommand(() => Parent.NavigateRefresh()) });
            return viewer_context_items;
        }
        /// <summary>
        /// The cached list is copied so that adding "Create new folder" for one item does not
        /// change the shared cache. Only folders and roots get that entry.
        /// </summary>
        public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
        {
            List<IViewerContextMenuViewModel> context_menu_entries = new List<IViewerContextMenuViewModel>(ViewerContextItems);
            if (browse_item.ContainerType == ContainerTypes.Folder || browse_item.ContainerType == ContainerTypes.Root)
            {
                context_menu_entries.Add(new ViewerContextMenuViewModel { Name = "Create new folder", ItemCommand = new AsyncDelegateCommand(async () => { await CreateFolderAsync(browse_item).ConfigureAwait(false); }) });
            }

            return context_menu_entries;
        }

        /// <summary>
        /// Always empty, so no item has a menu of its own.
        /// </summary>
        public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
        {
            var context_menu_entries = new List<IViewerContextMenuViewModel>();
            return context_menu_entries;
        }

        //this method is used to show or hide the navigate back button
        public void UpdateBackPermitted(bool permitted)
        {
            // The cache is rebuilt at once so that the next GetViewerContextMenu call shows or
            // hides Back.
            _backPermitted = permitted;
            _viewerContextItems = MakeViewerContextMenu();
        }

        //this method is used to show or hide the navigate forward button
        public void UpdateForwardPermitted(bool permitted)
        {
            // Same as UpdateBackPermitted, for the Forward entry.
            _forwardPermitted = permitted;
            _viewerContextItems = MakeViewerContextMenu();
        }

        /// <summary>
        /// Completes synchronously. It shows a confirmation and refreshes through Parent, returning
        /// true; if either step throws, it shows the error and returns false.
        /// </summary>
        private Task<bool> CreateFolderAsync(IViewerItem parent_item)
        {
            try
            {
                System.Windows.MessageBox.Show("Folder created", "Creation confirmation", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                // Refresh Browse Window after adding folder
                Parent.NavigateRefresh();

                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            return Task.FromResult(false);
        }
        #endregion


        /// <summary>
        /// Only a ViewerItemSearchViewModel whose BaseObject is a Search produces results. Scope is
        /// compared as a set: folder and document, or folder alone, gives 1 to 9 folders, and
        /// document alone gives documents. Any other scope, any other item, or an exception leaves
        /// the result null.
        /// </summary>
        public Task<List<IViewerItem>> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            List<IViewerItem> return_items = null;

            #region UISEARCHPARSESEARCHVIEWMODEL
            try
            {
                if (browse_item is ViewerItemSearchViewModel search_item)
                {
                    if (search_item.BaseObject is Search process_search)
                    {
                        process_search.SearchContexts.TryGetValue(DesignBrowseTypes.FOLDER, out var string_details);

                        // Get Folder Data
                        if (process_search.Scope.SetEquals(new DesignBrowseTypes(DesignBrowseTypes.FOLDER, DesignBrowseTypes.DOCUMENT)))
                        {
                            return_items = GetRandomRange().Select(x => FromObject(DesignBrowseTypes.FOLDER, x)).ToList();
                        }
                        else if (process_search.Scope.SetEquals(new DesignBrowseTypes(DesignBrowseTypes.FOLDER)))
                        {
                            return_items = GetRandomRange().Select(x => FromObject(DesignBrowseTypes.FOLDER, x)).ToList();
                        }
                        else if (process_search.Scope.SetEquals(new DesignBrowseTypes(DesignBrowseTypes.DOCUMENT)))
                        {
                            return_items = GetRandomRange().Select(x => FromObject(DesignBrowseTypes.DOCUMENT, x)).ToList();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            #endregion
            return Task.FromResult(return_items);
        }
        /// <summary>
        /// The context is ignored; the permitted selection is always offered as the scope.
        /// </summary>
        public Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext context_item, CancellationToken cancellation_token = default)
        {
            return Task.FromResult(PermittedSelection);
        }


        /// <summary>
        /// Each call returns new root instances, with the collection root first.
        /// </summary>
        public Task<List<IViewerItem>> GetRootsAsync(CancellationToken cancellation_token = default)
        {
            return Task.FromResult(new List<IViewerItem> { new TestViewerItemCollectionRoot(), new TestViewerItemFolderRoot() });
        }

    } // End of DesignBrowseWindowMediator


    /// <summary>
    /// Each sample item fills Name, Id, Tag and ContainerType in Initialise. Roots pass a null base
    /// object and use fixed names.
    /// </summary>
    public class TestViewerItemCollectionRoot : ViewerItemViewModel
    {
        public TestViewerItemCollectionRoot() : base(null)
        {
        }

        public override void Initialise()
        {
            Name = "Collections";
            Id = "CollectionRoot";
            Tag = DesignBrowseTypes.COLLECTION_ROOT;
            ContainerType = ContainerTypes.Root;
        }
    }

    public class TestViewerItemFolderRoot : ViewerItemViewModel
    {
        public TestViewerItemFolderRoot() : base(null)
        {
        }

        public override void Initialise()
        {
            Name = "Folders";
            Id = "FolderRoot";
            Tag = DesignBrowseTypes.FOLDER_ROOT;
            ContainerType = ContainerTypes.Root;
        }
    }

    /// <summary>
    /// BaseObject is the int id from GetRandomRange, so id 2 gives the name and Id "Collection 2".
    /// </summary>
    public class TestViewerItemCollection : ViewerItemViewModel
    {
        public TestViewerItemCollection(object folder) : base(folder) { }

        public override void Initialise()
        {
            Name = $"Collection {BaseObject}";
            Id = $"Collection {BaseObject}";
            Tag = DesignBrowseTypes.COLLECTION;
            ContainerType = ContainerTypes.Folder;
        }
    }

    public class TestViewerItemFolder : ViewerItemViewModel
    {
        public TestViewerItemFolder(object folder) : base(folder) { }

        public override void Initialise()
        {
            Name = $"Folder {BaseObject}";
            Id = $"Folder {BaseObject}";
            // Only folders carry sample properties: three fixed name and value pairs.
            Properties = new System.Collections.Generic.Dictionary<string, object>() { { "Prop 1", "Value 1" }, { "Prop 2", "Value 2" }, { "Prop 3", "Value 3" } };
            Tag = DesignBrowseTypes.FOLDER;
            ContainerType = ContainerTypes.Folder;
        }
    }

    /// <summary>
    /// Unlike the other sample items, a document sets no ContainerType, so it never gets the
    /// "Create new folder" menu entry.
    /// </summary>
    public class TestViewerItemDocument : ViewerItemViewModel
    {
        public TestViewerItemDocument(object document) : base(document) { }

        public override void Initialise()
        {
            Name = $"Document {BaseObject}";
            Id = $"Document {BaseObject}";
            Tag = DesignBrowseTypes.DOCUMENT;
        }
    }
}
