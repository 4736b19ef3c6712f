/*
 * Drives the browse window's item list. It owns the ViewerViewModel, wires its commands, and
 * reacts to events on the event manager it shares with the breadcrumbs. Navigation goes through
 * ChangePath, which updates the search bar contexts and publishes ViewerNavigated.
 * ViewerNavigatedHandler then records the location and requests folder data or search results, and
 * WindowDataResponseHandler loads the reply into a sorted view. VM_PropertyChanged keeps the
 * submit caption, SubmitPermitted and the OK command's enabled state in step with the selection
 * and the location.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.Events;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.Presenters
{
    internal class ViewerPresenter : Presenter
    {
        public ViewerViewModel VM { get; }
        public BreadCrumbsPresenter BreadCrumbsPresenter { get; }

        public ViewerPresenter(PresenterEvents event_manager) : base(event_manager)
        {
            // Only OkCommand gets a can-execute delegate; the other commands pass null.
            // VM_PropertyChanged re-raises OkCommand's check whenever SubmitPermitted changes.
            VM = new ViewerViewModel
            {
                OkCommand = new DelegateCommand<IViewerItem>(OkCommandDelegate, OkPermittedDelegate),
                CancelCommand = new DelegateCommand(CancelCommandDelegate, null),
                DownCommand = new DelegateCommand<IViewerItem>(DownCommandDelegate, null),
                DownOrOkCommand = new DelegateCommand<IViewerItem>(DownOrOkCommandDelegate, null),
                ViewerContextMenuCommand = new DelegateCommand(ViewerContextMenuCommandDelegate, null),
                ViewerItemContextMenuCommand = new DelegateCommand<IViewerItem>(ViewerItemContextMenuCommandDelegate, null)
            };

            // The breadcrumbs use the same event manager, so their BreadCrumbsChanged events reach
            // BreadCrumbsChangedHandler here.
            BreadCrumbsPresenter = new BreadCrumbsPresenter(event_manager);

            // ViewerNavigated is both published and handled in this class: ChangePath and
            // SearchRequestHandler publish it, and ViewerNavigatedHandler consumes it.
            PresenterEvents.WindowDataResponse.Subscribe(WindowDataResponseHandler);
            PresenterEvents.SearchBarSearchRequest.Subscribe(SearchRequestHandler);
            PresenterEvents.ModeChanged.Subscribe(ModeChangedHandler);
            PresenterEvents.ViewerNavigated.Subscribe(ViewerNavigatedHandler);
            PresenterEvents.ViewerNavigateDeep.Subscribe(ViewerNavigateDeepHandler);
            PresenterEvents.ViewerNavigateDown.Subscribe(ViewerNavigateDownHandler);
            PresenterEvents.ViewerDisplay.Subscribe(ViewerDisplayHandler);
            PresenterEvents.ViewerSort.Subscribe(ViewerSortHandler);
            PresenterEvents.BreadCrumbsChanged.Subscribe(BreadCrumbsChangedHandler);
            PresenterEvents.ViewerContextMenuResponse.Subscribe(ViewerContextMenuResponseHandler);
            PresenterEvents.ViewerItemContextMenuResponse.Subscribe(ViewerItemContextMenuResponseHandler);
            PresenterEvents.NavigateRefresh.Subscribe(NavigateRefreshHandler);
            // The object initializer above ran before this handler was attached, so its
            // assignments trigger none of the logic below.
            VM.PropertyChanged += VM_PropertyChanged;
        }

        private void VM_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // For example, selecting an item whose CanSelect is false sets the caption to
                // "Select Item" but disables OK. Clearing the selection inside a selectable folder
                // switches the caption to "Select Current Folder" and enables OK.
                case nameof(ViewerViewModel.SelectedItem):
                    if (VM.SelectedItem != null)
                    {
                        VM.SubmitCaption = "Select Item";

                        VM.SubmitPermitted = VM.SelectedItem.CanSelect;
                    }
                    else
                    {
                        // Only while the shown item is the current folder itself; a navigation
                        // sets CurrentParent after this, and search results never offer it.
                        VM.SubmitPermitted = VM.CurrentItem == VM.CurrentParent && (VM.CurrentParent?.CanSelect ?? false);
                        // When submitting is not permitted, the caption keeps its previous text.
                        if (VM.SubmitPermitted) VM.SubmitCaption = "Select Current Folder";
                    }
                    break;

                // This branch only ever turns SubmitPermitted on. Turning it off is left to the
                // SelectedItem case, which ViewerNavigatedHandler triggers before it sets
                // CurrentParent.
                case nameof(ViewerViewModel.CurrentParent):
                    if (VM.SelectedItem == null)
                    {
                        if (VM.CurrentParent?.CanSelect ?? false)
                        {
                            VM.SubmitCaption = "Select Current Folder";

                            VM.SubmitPermitted = true;
                        }
                    }
                    else 
                    {
                        VM.SubmitCaption = "Select Item";
                    }
                    break;

                // OkPermittedDelegate simply reads SubmitPermitted, so the button's enabled state
                // is refreshed here.
                case (nameof(ViewerViewModel.SubmitPermitted)):
                    ((DelegateCommand<IViewerItem>)VM.OkCommand)?.RaiseCanExecuteChanged();
                    break;

                // A new ViewSorter replaces the old one, so later loads in
                // WindowDataResponseHandler reuse the chosen order. A view that is already loaded
                // is re-sorted at once.
                case (nameof(ViewerViewModel.CurrentSortOption)):
                    VM.ItemSorter = new ViewSorter(VM.CurrentSortOption);
                    if (VM.SortedItems != null)
                    {
                        VM.SortedItems.CustomSort = VM.ItemSorter;
                        VM.SortedItems.Refresh();
                    }
                    break;
            }
        }

        /// <summary>
        /// Each reply replaces the list and takes the default view over it, then reapplies the
        /// current sorter.
        /// </summary>
        public void WindowDataResponseHandler(List<IViewerItem> items)
        {
            VM.CurrentItems = items;
            VM.SortedItems = (ListCollectionView)CollectionViewSource.GetDefaultView(VM.CurrentItems);
            VM.SortedItems.CustomSort = VM.ItemSorter;
            VM.SortedItems.Refresh();
        }

        public void ViewerNavigatedHandler(IViewerItem item)
        {
            // SelectedItem is cleared after CurrentItem is set, so the submit state is
            // re-evaluated against the new location.
            VM.CurrentItem = item;

            VM.SelectedItem = null;

            // only store parents not containers
            if (VM.CurrentItem.ContainerType != ContainerTypes.SearchResults)
            {
                // Search results never become CurrentParent, so OK with nothing selected still
                // targets the last real folder or root.
                VM.CurrentParent = item;

                this.PresenterEvents.WindowDataRequest.PublishAsync(VM.CurrentItem);
            }
            else
            {
                this.PresenterEvents.WindowSearchRequest.PublishAsync(VM.CurrentItem);
            }
        }

        /// <summary>
        /// The search is sent through the normal navigation path, so ViewerNavigatedHandler picks
        /// the request to publish from the item's ContainerType.
        /// </summary>
        public void SearchRequestHandler(Search search)
        {
            var searchResultsItem = new ViewerItemSearchViewModel(search);

            this.PresenterEvents.ViewerNavigated.PublishAsync(searchResultsItem);
        }

        public void ModeChangedHandler(IViewerItem item)
        {
            // A null item is ignored here.
            if (item != null)
            {
                ChangePath(item);
            }
        }

        public void ViewerNavigateDeepHandler(List<IViewerItem> items)
        {
            // Only the last item is navigated to; the earlier entries publish no navigation of
            // their own.
            ChangePath(items.LastOrDefault());
        }

        public void NavigateRefreshHandler(object args)
        {
            // This re-issues whichever request loaded the current view. When CurrentItem is null,
            // the ?. yields null, so a data request is published.
            if (VM.CurrentItem?.ContainerType == ContainerTypes.SearchResults)
            {
                this.PresenterEvents.WindowSearchRequest.PublishAsync(VM.CurrentItem);
                return;
            }
            this.PresenterEvents.WindowDataRequest.PublishAsync(VM.CurrentItem);
        }

        public void ViewerNavigateDownHandler(IViewerItem items)
        {
            ChangePath(items);
        }

        public void ViewerDisplayHandler(DisplayTypes type)
        {
            VM.CurrentDisplayOption = type;
            // Clearing the selection after a display change re-evaluates the submit caption and
            // permission.
            VM.SelectedItem = null;
        }

        public void ViewerSortHandler(SortTypes type)
        {
            // This only stores the option; VM_PropertyChanged builds the sorter and re-sorts the
            // items.
            VM.CurrentSortOption = type;
        }

        public void BreadCrumbsChangedHandler(IViewerItem item)
        {
            ChangePath(item);
        }

        public void ViewerContextMenuResponseHandler(List<IViewerContextMenuViewModel> items)
        {
            // A null or empty list leaves the menu closed and keeps its previous items.
            if (items != null && items.Any())
            {
                VM.ViewerContextMenuItems = items;
                VM.ViewerContextMenuOpen = true;
            }
        }

        public void ViewerItemContextMenuResponseHandler(List<IViewerContextMenuViewModel> items)
        {
            // The same rule applies as for the viewer menu: without entries, nothing opens.
            if (items != null && items.Any())
            {
                VM.ViewerItemContextMenuItems = items;
                VM.ViewerItemContextMenuOpen = true;
            }
        }

        public void ChangePath(IViewerItem item)
        {
            // Root replaces the search bar contexts, Folder adds one, and SearchResults leaves
            // them alone; each then publishes ViewerNavigated. Any other ContainerType does
            // nothing, so such items cannot be entered.
            switch (item.ContainerType)
            {
                case ContainerTypes.Root:
                    var root_context = new SearchContext { Context = item.Tag, ContextId = item.Id };
                    this.PresenterEvents.SearchBarOverwriteContexts.PublishAsync(root_context);
                    this.PresenterEvents.ViewerNavigated.PublishAsync(item);
                    break;

                case ContainerTypes.Folder:
                    var folder_context = new SearchContext { Context = item.Tag, ContextId = item.Id };
                    this.PresenterEvents.SearchBarAddContext.PublishAsync(folder_context);
                    this.PresenterEvents.ViewerNavigated.PublishAsync(item);
                    break;

                case ContainerTypes.SearchResults:
                    this.PresenterEvents.ViewerNavigated.PublishAsync(item);
                    break;

                default:
                    return;
            }
        }

        public void OkCommandDelegate(IViewerItem item)
        {
            // The command parameter wins, then the selected item, then the current folder. For
            // example, OK with nothing selected in a selectable folder submits that folder.
            this.PresenterEvents.WindowOk.PublishAsync(item ?? VM.SelectedItem ?? VM.CurrentParent);
        }

        public bool OkPermittedDelegate(IViewerItem item)
        {
            // this okay is true based upon the SubmitPermitted property
            return VM.SubmitPermitted;
        }

        public void CancelCommandDelegate()
        {
            this.PresenterEvents.WindowCancel.PublishAsync(null);
        }

        public void DownCommandDelegate(IViewerItem item)
        {
            this.PresenterEvents.ViewerNavigateDown.PublishAsync(item);
        }

        public void DownOrOkCommandDelegate(IViewerItem item)
        {
            // This tests the current SubmitPermitted, which follows SelectedItem rather than the
            // item passed in. Otherwise the item goes to ViewerNavigateDown, whose handler calls
            // ChangePath, which ignores non-container items.
            if (VM.SubmitPermitted)
            {
                this.PresenterEvents.WindowOk.PublishAsync(item);
            }
            else
            {
                this.PresenterEvents.ViewerNavigateDown.PublishAsync(item);
            }
        }

        public void ViewerContextMenuCommandDelegate()
        {
            // This requests entries for the current location; ViewerContextMenuResponseHandler
            // opens the menu once entries arrive.
            this.PresenterEvents.ViewerContextMenuRequest.PublishAsync(VM.CurrentItem);
        }

        public void ViewerItemContextMenuCommandDelegate(IViewerItem item)
        {
            // The clicked item is passed as given, not VM.SelectedItem.
            this.PresenterEvents.ViewerItemContextMenuRequest.PublishAsync(item);
        }
    }
}
