// Written for the build: the store of processing managers that the indexing manager unit of work
// hands out as Processing and that the SQL Server and SqlSchema manager repositories implement.
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.ProcessItem;

namespace PriraTor.WebApps.Indexing.ProcessManagers.ProcessItem;

public interface IProcessItemManagerRepository : IManagerRepository<ProcessItemManager, ProcessItemManagerMomento>
{
}
