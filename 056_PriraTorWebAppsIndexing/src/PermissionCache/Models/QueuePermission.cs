/*
 * Permission entry for one queue, identified by id and name, with a manager flag.
 */
using System;
using PriraTor.WebApps.IndexingPermissions;

namespace PriraTor.WebApps.Indexing.PermissionCache.Models
{
    public class QueuePermission : IQueuePermission
    {
        public Guid QueueId { get; set; }
        public string QueueName { get; set; }
        public bool IsManager { get; set; }
    }
}
