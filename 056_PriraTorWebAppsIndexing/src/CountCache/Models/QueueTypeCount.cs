/*
 * Groups queue counters under one queue type id, with Count recomputed on each read as the sum of
 * its queues' current counts.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Indexing.CountCache.Models
{
    public class QueueTypeCount
    {
        public List<QueueCount> QueueCounts { get; set; } = new List<QueueCount>();
        public int Count => QueueCounts.Sum(y => y.Count);
        public System.Guid QueueTypeId { get; set; }
    }
}
