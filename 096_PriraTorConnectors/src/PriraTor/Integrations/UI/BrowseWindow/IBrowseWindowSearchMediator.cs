/*
 * Adds search to browsing: SearchAsync returns result items for a browse item, and
 * GetSearchScopeAsync returns the object definitions a search context may cover.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow;

public interface IBrowseWindowSearchMediator
{
    Task<List<IViewerItem>> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default);

    Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext browse_item,
                                                       CancellationToken cancellation_token = default);
}
