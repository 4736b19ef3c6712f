/*
 * Adds search to a browse window mediator: one call searches from a viewer item, and the other
 * fetches the search scope definitions for a search context.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow
{
    public interface IBrowseWindowSearchMediator
    {
        Task<List<IViewerItem>> SearchAsync(IViewerItem browse_item,  CancellationToken cancellation_token = default);
        Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext browse_item,  CancellationToken cancellation_token = default);
    }
}
