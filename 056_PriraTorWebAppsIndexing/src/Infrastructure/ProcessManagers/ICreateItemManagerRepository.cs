/*
 * Repository contract for CreateItemManager and its momento, with FindForItem returning the
 * manager for an item Guid asynchronously.
 */
using System;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers
{
    public interface ICreateItemManagerRepository : IManagerRepository<CreateItemManager, CreateItemManagerMomento>
    {
        Task<CreateItemManager> FindForItem (Guid itemId);
    }
}
