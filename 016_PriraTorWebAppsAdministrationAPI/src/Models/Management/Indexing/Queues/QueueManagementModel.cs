/*
 * One queue row: ids for the queue and its type, their display names, the page, an item count and
 * status text.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Management.Indexing.Queues
{
    public class QueueManagementModel
    {
        public Guid QueueId { get; set; }
        public string? QueueName { get; set; }
        public Guid QueueTypeId { get; set; }
        public string? QueueType { get; set; }
        public string? PageId { get; set; }
        public string? PageName { get; set; }
        public int ItemCount { get; set; }
        public string? Status { get; set; }
    }
}
