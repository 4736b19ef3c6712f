/*
 * Bundles four manager repositories (pre-processing, processing, item creation and V2 processing)
 * behind one object that also carries the IManagerUnitOfWork members and must be disposed, so
 * callers reach every repository through one instance.
 */
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.PreProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers
{
    public interface IIndexingManagerUnitOfWork : IManagerUnitOfWork, IDisposable
    {
        IPreProcessingItemManagerRepository PreProcessing { get; }

        IProcessItemManagerRepository Processing { get; }

        ICreateItemManagerRepository CreateItem { get; }

        IProcessItemV2ManagerRepository ProcessingV2 { get; }

    }
}
