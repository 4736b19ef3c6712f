using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow
{
    /// <summary>
    /// Same as ISearchService, but allows a caching service to refresh it's cache
    /// </summary>
    public interface ICachingSearchService<TEntity> : ISearchService<TEntity>
    {
        /// <summary>
        /// Reloads the cached data; searches run against that cache.
        /// </summary>
        Task RefreshCache(CancellationToken token);
    }
}
