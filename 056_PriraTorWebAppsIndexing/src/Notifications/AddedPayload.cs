/*
 * Notification payload type with its own identifying type constant.
 */
namespace PriraTor.WebApps.Indexing.Notifications
{
    public class AddedPayload : INotificationPayload
    {
        public const string NotificationType = "Added";
    }
}
