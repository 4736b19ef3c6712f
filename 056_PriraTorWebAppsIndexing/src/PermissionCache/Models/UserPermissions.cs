/*
 * Root of a user's permission tree, with page entries that nest down to queue types and queues.
 */
using System.Collections.Generic;
using PriraTor.WebApps.IndexingPermissions;

namespace PriraTor.WebApps.Indexing.PermissionCache.Models
{
    public class UserPermissions : IUserPermissions
    {
        public List<IPagePermission> PagePermissions { get; set; } = new();
        public UserPermissions(string userId, string email)
        {
            UserId = userId;
            // The email passed to the constructor becomes the personal queue name.
            PersonalQueueName = email;
        }
        public string UserId { get; set; }
        public bool IsNotificationPermission { get; set; }
        public string PersonalQueueName { get; set; }
    }

}
