/*
 * The item a pre-processor works on: id, status and queue id.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class PreProcessingItem
    {
        public Guid Id { get; set; }
        public ItemStatus Status { get; set; }

        public Guid QueueId { get; set; }
    }
}
