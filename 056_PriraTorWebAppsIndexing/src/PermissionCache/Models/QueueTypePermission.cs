/*
 * Permission entry for one queue type, copied from an IQueueType, that holds the permissions for
 * that type's queues.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.IndexingPermissions;

namespace PriraTor.WebApps.Indexing.PermissionCache.Models
{
    public class QueueTypePermission : IQueueTypePermission
    {
        public QueueTypePermission(IQueueType queueType)
        {
            QueueTypeId = queueType.Id;
            QueueTypeName = queueType.Name;
            // A runtime type test, so subclasses of PersonalQueueType also count as personal.
            PersonalQueueType = queueType is PriraTor.WebApps.Administration.Pages.Indexing.PersonalQueueType;
        }

        public Guid QueueTypeId { get; set; }
        public string QueueTypeName { get; set; }
        public bool PersonalQueueType { get; set; }
        public List<IQueuePermission> QueuePermissions { get; set; } = new();
    }
}
