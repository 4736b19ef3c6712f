/*
 * A search service whose cached data can be refreshed asynchronously and cancellably.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

public interface ICachingSearchService<TEntity> : ISearchService<TEntity>
{
    Task RefreshCache(CancellationToken token);
}
