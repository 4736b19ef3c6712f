using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.BrowseWindow;

/// <summary>
/// Runs searches and supplies the scopes that can be searched within a given context. Both calls
/// can be cancelled through their token.
/// </summary>
public interface IBrowseWindowSearchMediator
{
    /// <summary>
    /// Evaluates the supplied search selection
    /// </summary>
    Task<List<IViewerItem>> SearchAsync (IViewerItem browse_item, CancellationToken cancellation_token = default (CancellationToken));

    /// <summary>
    /// Gets the valid browse object scopes for the supplied context
    /// </summary>
    /// <param name="browse_item">The item context on which to search</param>
    /// <param name="cancellation_token">Used for stopping the operation as appropriate</param>
    Task<IBrowseObjectDefinitions> GetSearchScopeAsync (ISearchContext browse_item, CancellationToken cancellation_token = default);
}
