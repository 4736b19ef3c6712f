// Written for the build: the count cache that IndexingCountCache implements and that the indexing
// API (024) and the web app's bus listeners (089) call, with the members they call.
namespace PriraTor.WebApps.IndexingPermissions;

public interface IIndexingCountCache
{
    int CountForQueue(Guid queueId);

    Task Add(Guid id, int countChange, Guid? queueId = null);

    Task PurgeQueueTypeId(Guid queueTypeId);
}
