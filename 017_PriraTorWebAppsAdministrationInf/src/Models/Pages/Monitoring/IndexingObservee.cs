/*
 * Settings for watching an indexing page, which can be narrowed by optional queue type and queue
 * ids.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring
{
    public class IndexingObservee : Observee
    {
        public string PageId { get; set; }
        public Guid? QueueTypeId { get; set; }
        public Guid? QueueId { get; set; }
    }
}
