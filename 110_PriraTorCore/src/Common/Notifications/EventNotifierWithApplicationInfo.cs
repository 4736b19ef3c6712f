/*
 * Wraps another notifier and appends the application name, full version and instance number to
 * every message before forwarding it, keeping the title. The suffix is built once in the
 * constructor, so later changes to the application info are not reflected.
 */
namespace PriraTor.Core.Common.Notifications
{
    public class EventNotifierWithApplicationInfo : IEventNotifier
    {
        private readonly IEventNotifier _decoratee;
        private readonly string _applicationInfo;

        public EventNotifierWithApplicationInfo(IEventNotifier decoratee)
        {
            _decoratee = decoratee;
            // The leading newline puts the info on its own line, so "Scan failed" is forwarded as
            // "Scan failed", a line break, then "name version - Instance n".
            _applicationInfo = System.Environment.NewLine + ApplicationInstance.ApplicationInfo.ApplicationName + " " + ApplicationInstance.ApplicationInfo.FullVersion + " - Instance " + ApplicationInstance.ApplicationInfo.InstanceNumber;
        }

        public void NotifyInformation(NotificationEvent notification_event)
        {
            // A new event is built because Message is init-only; the caller's event object is left
            // unchanged.
            _decoratee.NotifyInformation(new NotificationEvent(notification_event.Message + _applicationInfo, notification_event.Title));
        }

        public void NotifyWarning(NotificationEvent notification_event)
        {
            _decoratee.NotifyWarning(new NotificationEvent(notification_event.Message + _applicationInfo, notification_event.Title));
        }

        public void NotifyError(NotificationEvent notification_event)
        {
            _decoratee.NotifyError(new NotificationEvent(notification_event.Message + _applicationInfo, notification_event.Title));
        }
    }
}
