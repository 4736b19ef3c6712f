/*
 * Reports a notification event at one of three levels: information, warning or error.
 */
namespace PriraTor.Core.Common.Notifications;

public interface IEventNotifier
{
    void NotifyInformation(NotificationEvent notification_event);
    void NotifyWarning(NotificationEvent notification_event);
    void NotifyError(NotificationEvent notification_event);
}
