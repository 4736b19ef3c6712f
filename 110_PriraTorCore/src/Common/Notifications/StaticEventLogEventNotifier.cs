namespace PriraTor.Core.Common.Notifications
{
    public class StaticEventLogEventNotifier : IEventNotifier
    {
        private readonly string _sourceName;

        /// <summary>
        /// Each write uses the static EventLog API, which needs source_name to be registered or
        /// creatable.
        /// </summary>
        public StaticEventLogEventNotifier(string source_name)
        {
            _sourceName = source_name ?? throw new System.ArgumentNullException(nameof(source_name));
        }

        public void NotifyInformation(NotificationEvent notification_event)
        {
            // The Windows event log exists only on Windows; elsewhere the notifiers around this
            // one have already logged the message.
            if (!System.OperatingSystem.IsWindows()) return;
            System.Diagnostics.EventLog.WriteEntry(_sourceName, notification_event.Message, System.Diagnostics.EventLogEntryType.Information);
        }

        public void NotifyWarning(NotificationEvent notification_event)
        {
            // The Windows event log exists only on Windows; elsewhere the notifiers around this
            // one have already logged the message.
            if (!System.OperatingSystem.IsWindows()) return;
            System.Diagnostics.EventLog.WriteEntry(_sourceName, notification_event.Message, System.Diagnostics.EventLogEntryType.Warning);
        }

        public void NotifyError(NotificationEvent notification_event)
        {
            // The Windows event log exists only on Windows; elsewhere the notifiers around this
            // one have already logged the message.
            if (!System.OperatingSystem.IsWindows()) return;
            System.Diagnostics.EventLog.WriteEntry(_sourceName, notification_event.Message, System.Diagnostics.EventLogEntryType.Error);
        }
    }
}
