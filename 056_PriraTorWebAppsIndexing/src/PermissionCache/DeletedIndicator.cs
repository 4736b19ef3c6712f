// Written for the build: IndexingPermissionCache leaves out "deleted" queues with
// q.Status != Queue.DeletedIndicator, and no shipped file declares it. Queues have no deleted
// state in this version: they are closed (and may be reopened), and closed queues are the ones
// the queue queries leave out by default, so the indicator is the Closed status.
using PriraTor.WebApps.Indexing.ReadModel.Enums;

namespace PriraTor.WebApps.Indexing.PermissionCache;

internal static class Queue
{
    public const QueueStatus DeletedIndicator = QueueStatus.Closed;
}
