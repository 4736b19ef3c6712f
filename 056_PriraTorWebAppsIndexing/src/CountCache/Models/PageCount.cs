/*
 * Page-level total that is recomputed on every read by summing each queue type's total, which in
 * turn sums its queues. An empty list gives 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Indexing.CountCache.Models
{
    public class PageCount
    {
        public List<QueueTypeCount> QueueTypeCounts { get; set; } = new List<QueueTypeCount>();
        public int Count => QueueTypeCounts.Sum(x => x.Count);
        public string PageId { get; set; }
    }
}
