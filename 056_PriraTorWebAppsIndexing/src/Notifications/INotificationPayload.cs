// Written for the build: the payload that NotificationsService queues per item; the Added,
// Routed and Reactivated payloads implement it and the service picks them out by type.
namespace PriraTor.WebApps.Indexing.Notifications
{
    public interface INotificationPayload
    {
    }
}
