/*
 * View of a pre-processing item: its Guid identifier, its current status and the Guid of its
 * queue.
 */
using System;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class PreProcessingItem
    {
        public Guid Id { get; set; }
        public Status Status { get; set; }
        public Guid QueueId { get; set; }
    }
}
