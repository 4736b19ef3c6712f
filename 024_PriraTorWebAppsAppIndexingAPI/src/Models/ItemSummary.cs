/*
 * Minimal item reference holding id, name, queue id and status.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemSummary
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Guid QueueId { get; set; }

        public ItemStatus Status { get; set; }
    }
}
