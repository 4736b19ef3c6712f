/*
 * Permission entry for one page: its id, a manager flag and a list of queue-type permissions that
 * starts empty rather than null.
 */
using System.Collections.Generic;
using PriraTor.WebApps.IndexingPermissions;

namespace PriraTor.WebApps.Indexing.PermissionCache.Models
{
    public class PagePermission : IPagePermission
    {
        public PagePermission(string pageId)
        {
            PageId = pageId;
        }

        public string PageId { get; set; }
        public bool IsManager { get; set; }
        public List<IQueueTypePermission> QueueTypePermissions { get; set; } = new();
    }

}
