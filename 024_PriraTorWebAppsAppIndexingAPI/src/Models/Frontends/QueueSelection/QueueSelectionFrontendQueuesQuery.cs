/*
 * Query input for listing the queues within one page of a queue-selection step; it adds PageId and
 * a personal-queue naming flag to the item, metadata and filter fields.
 */
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models.Frontends.QueueSelection
{
    public class QueueSelectionFrontendQueuesQuery
    {
        public string PageId { get; set; }
        public Guid ItemId { get; set; }
        public MetadataItemModel[] Metadata { get; set; }
        public string Filter { get; set; }
        public bool FriendlyPersonalQueueNames { get; set; }
    }
}
