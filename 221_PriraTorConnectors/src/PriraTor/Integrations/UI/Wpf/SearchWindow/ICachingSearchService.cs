/*
 * Extends the search service contract with an asynchronous, cancellable refresh of its cache.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

public interface ICachingSearchService<TEntity> : ISearchService<TEntity>
{
    Task RefreshCache(CancellationToken token);
}
