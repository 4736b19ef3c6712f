/*
 * Search service variant whose cache can be refreshed asynchronously with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow
{
    public interface ICachingSearchService<TEntity> : ISearchService<TEntity>
    {
        Task RefreshCache(CancellationToken token);
    }
}
