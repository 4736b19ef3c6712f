/*
 * Defines the typed publish/subscribe channels shared by the browse window presenters. Each
 * property asks the base class for its channel by a string key through GetPubSub. A publisher and
 * a subscriber therefore reach the same channel only by going through the same property. Each key
 * must stay paired with a single payload type. The dispatcher passed to the constructor goes
 * straight to the base class.
 */
namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.Presenters;

using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.Events;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

using System;
using System.Collections.Generic;
using System.Windows.Threading;

internal class PresenterEvents : PresenterEventsBase
{
    /// <summary>
    /// Carries the viewer item that a breadcrumb click, back action or forward action points at.
    /// BreadCrumbsPresenter is its publisher.
    /// </summary>
    public PubSubEvent<IViewerItem> BreadCrumbsChanged =>
        this.GetPubSub<IViewerItem>("BreadCrumbsChanged");

    /// <summary>
    /// BreadCrumbsPresenter publishes these back and forward flags whenever its view model reports
    /// that the matching permission changed.
    /// </summary>
    public PubSubEvent<bool> BreadCrumbsBackPermitted =>
        this.GetPubSub<bool>("BreadCrumbsBackPermitted");

    public PubSubEvent<bool> BreadCrumbsForwardPermitted =>
        this.GetPubSub<bool>("BreadCrumbsForwardPermitted");

    /// <summary>
    /// Request channels carry the item whose contents or search is wanted, and the response channel
    /// carries a list of items.
    /// </summary>
    public PubSubEvent<IViewerItem> WindowDataRequest =>
        this.GetPubSub<IViewerItem>("WindowDataRequest");

    public PubSubEvent<IViewerItem> WindowSearchRequest =>
        this.GetPubSub<IViewerItem>("WindowSearchRequest");

    public PubSubEvent<List<IViewerItem>> WindowDataResponse =>
        this.GetPubSub<List<IViewerItem>>("WindowDataResponse");

    public PubSubEvent<IViewerItem> WindowOk =>
        this.GetPubSub<IViewerItem>("WindowOk");

    /// <summary>
    /// Payloads typed as object act as bare signals. BreadCrumbsPresenter's back and forward
    /// handlers ignore theirs.
    /// </summary>
    public PubSubEvent<object> WindowCancel =>
        this.GetPubSub<object>("WindowCancel");

    public PubSubEvent<object> WindowSetBusy =>
        this.GetPubSub<object>("WindowSetBusy");

    public PubSubEvent<object> WindowSetNormal =>
        this.GetPubSub<object>("WindowSetNormal");

    public PubSubEvent<Exception> UnhandledException =>
        this.GetPubSub<Exception>("UnhandledException");

    public PubSubEvent<IViewerItem> ModeChanged =>
        this.GetPubSub<IViewerItem>("ModeChanged");

    public PubSubEvent<object> NavigateForward =>
        this.GetPubSub<object>("NavigateForward");

    public PubSubEvent<object> NavigateBack =>
        this.GetPubSub<object>("NavigateBack");

    public PubSubEvent<object> NavigateRefresh =>
        this.GetPubSub<object>("NavigateRefresh");

    public PresenterEvents(Dispatcher dispatcher) : base(dispatcher)
    {
    }

    /// <summary>
    /// The search bar channels carry a query, a context to add, a context that overwrites the
    /// existing ones, or a scope.
    /// </summary>
    public PubSubEvent<Search> SearchBarSearchRequest =>
        this.GetPubSub<Search>("SearchBarSearchRequest");

    public PubSubEvent<ISearchContext> SearchBarAddContext =>
        this.GetPubSub<ISearchContext>("SearchBarAddContext");

    public PubSubEvent<ISearchContext> SearchBarOverwriteContexts =>
        this.GetPubSub<ISearchContext>("SearchBarOverwriteContexts");

    public PubSubEvent<IBrowseObjectDefinitions> SearchBarSetScope =>
        this.GetPubSub<IBrowseObjectDefinitions>("SearchBarSetScope");

    /// <summary>
    /// There are two request/response pairs, one named for the viewer and one for a viewer item.
    /// Each request carries an item, and each response carries a list of menu view models.
    /// </summary>
    public PubSubEvent<IViewerItem> ViewerContextMenuRequest =>
        this.GetPubSub<IViewerItem>("ViewerContextMenuRequest");

    public PubSubEvent<List<IViewerContextMenuViewModel>> ViewerContextMenuResponse =>
        this.GetPubSub<List<IViewerContextMenuViewModel>>("ViewerContextMenuResponse");

    public PubSubEvent<IViewerItem> ViewerItemContextMenuRequest =>
        this.GetPubSub<IViewerItem>("ViewerItemContextMenuRequest");

    public PubSubEvent<List<IViewerContextMenuViewModel>> ViewerItemContextMenuResponse =>
        this.GetPubSub<List<IViewerContextMenuViewModel>>("ViewerItemContextMenuResponse");

    /// <summary>
    /// ViewerNavigated carries one item, and BreadCrumbsPresenter extends or reselects the trail
    /// with it. ViewerNavigateDeep carries a full path, which rebuilds the trail.
    /// </summary>
    public PubSubEvent<IViewerItem> ViewerNavigated =>
        this.GetPubSub<IViewerItem>("ViewerNavigated");

    public PubSubEvent<List<IViewerItem>> ViewerNavigateDeep =>
        this.GetPubSub<List<IViewerItem>>("ViewerNavigateDeep");

    public PubSubEvent<IViewerItem> ViewerNavigateDown =>
        this.GetPubSub<IViewerItem>("ViewerNavigateDown");

    /// <summary>
    /// Sort and display choices travel as their enum values.
    /// </summary>
    public PubSubEvent<SortTypes> ViewerSort =>
        this.GetPubSub<SortTypes>("ViewerSort");

    public PubSubEvent<DisplayTypes> ViewerDisplay =>
        this.GetPubSub<DisplayTypes>("ViewerDisplay");
}
