using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

/// <summary>
/// A search service backed by a cache. RefreshCache reloads the data from the server and can be
/// cancelled through its token.
/// </summary>
public interface ICachingSearchService <TEntity>
    : ISearchService<TEntity>
{
    /// <summary>
    /// Initialises the underlying cache object with fresh data from the Objective server
    /// </summary>
    Task RefreshCache (CancellationToken token);
}
