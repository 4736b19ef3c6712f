/*
 * Repository contract for PreProcessItemManager and its momento, adding FindForItem to fetch one
 * manager by a Guid.
 */
using PriraTor.WebApps.Common.Application.ProcessManagers;

namespace PriraTor.WebApps.Indexing.Domain.ProcessManagers.PreProcessItem
{
    public interface IPreProcessingItemManagerRepository : IManagerRepository<PreProcessItemManager, PreProcessItemManagerMomento>
    {
        Task<PreProcessItemManager> FindForItem(Guid id);
    }
}
