/*
 * A notification payload of type "Routed" that fixes its source user at construction and carries
 * optional comments that can be set later.
 */
namespace PriraTor.WebApps.Indexing.Notifications
{
    public class RoutedPayload : INotificationPayload
    {
        public const string NotificationType = "Routed";

        public RoutedPayload(string sourceUser)
        {
            SourceUser = sourceUser;
        }

        public string SourceUser { get; }

        public string? Comments { get; set; }
    }
}
