/*
 * A notification payload of type "Reactivated" that carries only a source user, fixed when it is
 * constructed.
 */
namespace PriraTor.WebApps.Indexing.Notifications
{
    public class ReactivatedPayload : INotificationPayload
    {
        public const string NotificationType = "Reactivated";

        public ReactivatedPayload(string sourceUser)
        {
            SourceUser = sourceUser;
        }

        public string SourceUser { get; }
    }
}
