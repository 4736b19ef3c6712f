/*
 * Writes each notification's message to a supplied Windows EventLog, taking the entry type from
 * whichever of the three methods is called; the title is not written. The log is required at
 * construction, so a null argument fails there rather than on the first write.
 */
namespace PriraTor.Core.Common.Notifications
{
    public class EventLogEventNotifier : IEventNotifier
    {
        private readonly System.Diagnostics.EventLog _eventLog;

        public EventLogEventNotifier(System.Diagnostics.EventLog event_log)
        {
            _eventLog = event_log ?? throw new System.ArgumentNullException(nameof(event_log));
        }

        public void NotifyInformation(NotificationEvent notification_event)
        {
            _eventLog.WriteEntry(notification_event.Message, System.Diagnostics.EventLogEntryType.Information);
        }

        public void NotifyWarning(NotificationEvent notification_event)
        {
            _eventLog.WriteEntry(notification_event.Message, System.Diagnostics.EventLogEntryType.Warning);
        }

        public void NotifyError(NotificationEvent notification_event)
        {
            _eventLog.WriteEntry(notification_event.Message, System.Diagnostics.EventLogEntryType.Error);
        }
    }
}
