/*
 * Handles upload callbacks for the desktop: warnings are logged and shown to the user, profile
 * messages are shown only when enabled at construction, halt confirmations are always accepted,
 * and status and current-record updates are ignored.
 */
using PriraTor.Desktop.Logging;
using PriraTor.Uploads;

namespace PriraTor.Desktop.Uploads
{
    internal class UploadEventsHandler : IUploadEvents
    {
        private readonly bool _displayProfileMessages;

        public UploadEventsHandler(bool display_profile_messages)
        {
            _displayProfileMessages = display_profile_messages;
        }

        public bool HaltUpload { get; }

        public bool OnHaltConfirmation()
        {
            return true;
        }

        public void NotifyUserOfWarning(string message, string caption)
        {
            LoggingNotification.LogWarningAndShowUser(message, caption);
        }

        public void ProfileMessage(string message)
        {
            // When display_profile_messages is false, profile messages are dropped entirely and
            // not even logged.
            if (_displayProfileMessages == true)
            {
                LoggingNotification.LogInformationAndShowUser(message);
            }
        }

        public void SetStatus(string status_text)
        {
        }

        public void SetCurrentRecord(IUploadIndexRecord current_record)
        {
        }
    }
}
