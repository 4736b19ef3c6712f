using PriraTor.WebApps.Indexing.ReadModel.Enums;

namespace PriraTor.WebApps.Monitoring.Query.Indexing
{
    /// <summary>
    /// The read model's item status under the name the monitoring queries use: an item waiting to
    /// be indexed is an enqueued one.
    /// </summary>
    internal static class IndexingItemStatus
    {
        public const Status AwaitingIndexing = Status.Enqueued;
    }

    /// <summary>
    /// The read model's queue states under the names the monitoring queries use: an active queue
    /// is an open one, a stopped queue a closed one.
    /// </summary>
    internal static class QueueStatus
    {
        public const PriraTor.WebApps.Indexing.ReadModel.Enums.QueueStatus Active =
            PriraTor.WebApps.Indexing.ReadModel.Enums.QueueStatus.Open;

        public const PriraTor.WebApps.Indexing.ReadModel.Enums.QueueStatus Stopped =
            PriraTor.WebApps.Indexing.ReadModel.Enums.QueueStatus.Closed;
    }
}
