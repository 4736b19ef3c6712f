/*
 * A queue with its type, the page it belongs to, its item count and an overview flag.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class QueueDetails
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public QueueTypeModel Type { get; set; }
        public PageSummary Page { get; set; }
        public long Items { get; set; }
        public bool CanOverview { get; set; }
    }
}
