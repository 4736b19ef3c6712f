/*
 * Keeps the browse window's breadcrumb trail in step with viewer navigation, and turns breadcrumb
 * clicks and back/forward requests into events on the shared PresenterEvents bus. ViewerNavigated
 * and ViewerNavigateDeep reshape VM.Crumbs and then pass through SetCurrentCrumb, which marks the
 * active crumb and recomputes whether back and forward are allowed. The view model's
 * PropertyChanged handler echoes those two flags onto the bus. Back, forward and crumb clicks only
 * publish BreadCrumbsChanged with the target item, and the trail moves only when a navigation
 * event arrives.
 */
namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.Presenters;

using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using System.ComponentModel;

internal class BreadCrumbsPresenter : Presenter
{
    /// <summary>
    /// Holds the crumb list and the current crumb. It is created once in the constructor and never
    /// replaced, so the PropertyChanged subscription stays attached to the live instance.
    /// </summary>
    public BreadCrumbsViewModel VM { get; }

    public BreadCrumbsPresenter(PresenterEvents event_manager) : base(event_manager)
    {
        VM = new BreadCrumbsViewModel();

        PresenterEvents.NavigateBack.Subscribe(NavigateBackHandler);
        PresenterEvents.NavigateForward.Subscribe(NavigateForwardHandler);

        PresenterEvents.ViewerNavigated.Subscribe(ViewerNavigatedHandler);
        PresenterEvents.ViewerNavigateDeep.Subscribe(ViewerNavigateDeepHandler);
        VM.PropertyChanged += VM_PropertyChanged;
    }

    /// <summary>
    /// Forwards only the two permission flags onto the bus, each time the view model reports one of
    /// them changed, and ignores every other property.
    /// </summary>
    private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(BreadCrumbsViewModel.NavigateBackPermitted):
                this.PresenterEvents.BreadCrumbsBackPermitted.PublishAsync(VM.NavigateBackPermitted);

                break;
            case nameof(BreadCrumbsViewModel.NavigateForwardPermitted):
                this.PresenterEvents.BreadCrumbsForwardPermitted.PublishAsync(VM.NavigateForwardPermitted);
                break;
        }
    }

    /// <summary>
    /// The old crumb is deactivated before the new one is activated, so passing the current crumb
    /// again leaves it active. A null argument still clears Active on the old crumb, but that crumb
    /// stays as CurrentCrumb.
    /// </summary>
    public void SetCurrentCrumb(IBreadCrumbsButton new_button)
    {
        //Deactivates button
        if (VM.CurrentCrumb != null)
        {
            VM.CurrentCrumb.Active = false;
        }

        //Set new button
        if (new_button != null)
        {
            VM.CurrentCrumb = new_button;
            VM.CurrentCrumb.Active = true;
        }

        //Determines navigation buttons status
        var index = VM.Crumbs.IndexOf(VM.CurrentCrumb);
        VM.NavigateBackPermitted = index > 0;
        VM.NavigateForwardPermitted = index >= 0 && index < VM.Crumbs.Count - 1;
    }

    /// <summary>
    /// Publishes the item of the crumb just before the current one and leaves CurrentCrumb
    /// unchanged here. The args payload is ignored.
    /// </summary>
    public void NavigateBackHandler(object args)
    {
        if(VM.NavigateBackPermitted)
        {
            this.PresenterEvents.BreadCrumbsChanged.PublishAsync(VM.Crumbs[VM.Crumbs.IndexOf(VM.CurrentCrumb)-1].WrappedViewerItem);
        }
    }

    /// <summary>
    /// Mirrors NavigateBackHandler but targets the crumb after the current one.
    /// </summary>
    public void NavigateForwardHandler(object args)
    {
        if (VM.NavigateForwardPermitted)
        {
            this.PresenterEvents.BreadCrumbsChanged.PublishAsync(VM.Crumbs[VM.Crumbs.IndexOf(VM.CurrentCrumb) + 1].WrappedViewerItem);
        }
    }

    /// <summary>
    /// Replaces the whole trail with one crumb per item, in order, and makes the last crumb
    /// current. An empty list makes Last throw, and items whose type CreateCrumbButton does not
    /// handle become null entries.
    /// </summary>
    public void ViewerNavigateDeepHandler(List<IViewerItem> items)
    {
        VM.Crumbs = items.Select(x => CreateCrumbButton(x)).ToList();
        SetCurrentCrumb(VM.Crumbs.Last());
    }

    public void ViewerNavigatedHandler(IViewerItem item)
    {
        IBreadCrumbsButton crumb_button;

        // Crumbs match on both ContainerType and Id, and this deferred query runs again at each
        // Any and First call. There are three outcomes. An item not yet in the trail, or search
        // results reached from a non-search crumb, gets a new crumb. A repeated search onto an
        // existing search crumb updates that crumb in place. Any other matched item simply becomes
        // current, and the crumbs after it stay available for forward navigation.
        var existing_crumbs = VM.Crumbs.Where(x =>
            x.WrappedViewerItem.ContainerType == item.ContainerType
            && x.WrappedViewerItem.Id == item.Id);

        //Handle normal Browse Crumb
        if (!existing_crumbs.Any() ||
            (item.ContainerType == ContainerTypes.SearchResults 
            && VM.CurrentCrumb.WrappedViewerItem.ContainerType != ContainerTypes.SearchResults))
        {
            // Keeps the crumbs up to and including the current one and drops the forward history.
            // With A, B, C and B current, navigating to a new D gives A, B, D. If the current
            // crumb is not in the list, IndexOf gives -1 and Take(0) starts an empty trail.
            var new_crumbs = VM.Crumbs.Skip(0).Take(VM.Crumbs.IndexOf(VM.CurrentCrumb)+1).ToList();

            //Create new crumb
            switch (item.ContainerType)
            {
                case ContainerTypes.Group:
                case ContainerTypes.Object:
                    {
                        // Clicking this crumb republishes its item on BreadCrumbsChanged.
                        crumb_button = new BreadCrumbsButton(item)
                        {
                            BrowsePathSetCommand = new DelegateCommand(() => this.PresenterEvents.BreadCrumbsChanged.PublishAsync(item))
                        };
                    }
                    break;

                case ContainerTypes.SearchResults:
                    {
                        crumb_button = new BreadCrumbsButtonSearchResults((ViewerItemSearchViewModel)item)
                        {
                            BrowsePathSetCommand = new DelegateCommand(() => this.PresenterEvents.BreadCrumbsChanged.PublishAsync(item))
                        };
                    }
                    break;

                // Any other container type leaves both the trail and the current crumb untouched.
                default:
                    return;
            }

            // Root is the only time we "clear" the existing crumbs.
            if(item.ContainerType == ContainerTypes.Root)
            {
                new_crumbs = new List<IBreadCrumbsButton>();
            }

            //Add new crumb and set as current
            new_crumbs.Add(crumb_button);
            VM.Crumbs = new_crumbs;
        } 
        else if(item is ViewerItemSearchViewModel new_model && existing_crumbs.First() is BreadCrumbsButtonSearchResults existing_button && existing_button.WrappedViewerItem is ViewerItemSearchViewModel)
        {
            //Handle search query refresh
            // Updates nicely to "what they searched for" instead of making it "Search", which is how it normally behaves.
            var name = string.Empty;
            // The search term is null when the new model's BaseObject is not a Search. It is
            // copied into the existing crumb's Search, and the crumb's name is rebuilt from it, so
            // the same crumb object stays in the trail.
            var search_term = (new_model.BaseObject as Search)?.SearchTerm;

            (existing_button.WrappedViewerItem.BaseObject as Search).SearchTerm = search_term;
            existing_button.SetName(name, search_term);
            crumb_button = existing_button;
        }
        else
        {
            //Handle parent crumbs with no long existing or refreshed 
            crumb_button = existing_crumbs.First();
        }

        //Write the crumbs ViewModel 
        SetCurrentCrumb(crumb_button);
    }

    #region Private Methods

    /// <summary>
    /// Builds crumbs for Group and Object items only and returns null for every other type.
    /// ViewerNavigateDeepHandler is its caller.
    /// </summary>
    private IBreadCrumbsButton CreateCrumbButton(IViewerItem item)
    {
        switch (item.ContainerType)
        {
            case ContainerTypes.Group:
            case ContainerTypes.Object:
                return new BreadCrumbsButton(item)
                {
                    BrowsePathSetCommand = new DelegateCommand(() => this.PresenterEvents.BreadCrumbsChanged.PublishAsync(item))
                };
            default:
                return null;
        }
    }

    #endregion Private Methods
}
