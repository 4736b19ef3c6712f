/*
 * Accepts every notification and does nothing with it, so it can stand wherever an IEventNotifier
 * is required but nothing should be written.
 */
namespace PriraTor.Core.Common.Notifications
{
    public class NullEventNotifier : IEventNotifier
    {
        public void NotifyInformation(NotificationEvent notification_event)
        {
        }

        public void NotifyWarning(NotificationEvent notification_event)
        {
        }

        public void NotifyError(NotificationEvent notification_event)
        {
        }
    }
}
