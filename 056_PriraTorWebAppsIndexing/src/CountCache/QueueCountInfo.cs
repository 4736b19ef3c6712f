/*
 * Immutable value that pairs a queue id and its queue type id with a count, all fixed at
 * construction.
 */
using System;

namespace PriraTor.WebApps.Indexing.CountCache
{
    internal class QueueCountInfo
    {
        public Guid QueueId { get; }
        public Guid QueueTypeId { get; }
        public int QueueCount { get; }

        public QueueCountInfo(Guid queueId, Guid queueTypeId, int queueCount)
        {
            QueueId = queueId;
            QueueTypeId = queueTypeId;
            QueueCount = queueCount;
        }
    }
}
