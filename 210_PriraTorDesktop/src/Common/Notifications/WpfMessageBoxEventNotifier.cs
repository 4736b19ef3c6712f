using System.Windows;
using PriraTor.Core.Common.Notifications;
using MessageBox = System.Windows.MessageBox;

namespace PriraTor.Desktop.Common.Notifications
{
    /// <summary>
    /// Maps each notification level to a modal WPF message box with a single OK button, so every
    /// call blocks the calling thread until the user dismisses it.
    /// </summary>
    class WpfMessageBoxEventNotifier : IEventNotifier
    {
        /// <summary>
        /// Notify the user of an information notification event,
        /// using a OK message box with a information icon
        /// </summary>
        /// <param name="notification_event">Notification event</param>
        public void NotifyInformation(NotificationEvent notification_event)
        {
            // Message is the body and Title the caption; the icon is the only thing that differs
            // between the three levels.
            MessageBox.Show(notification_event.Message,
                notification_event.Title,
                MessageBoxButton.OK, MessageBoxImage.Information);
        }
           

        /// <summary>
        /// Notify the user of an warning notification event,
        /// using a OK message box with a exclamation icon
        /// </summary>
        /// <param name="notification_event">Notification event</param>
        public void NotifyWarning(NotificationEvent notification_event)
        {
            MessageBox.Show(notification_event.Message,
                notification_event.Title,
                MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        
        
        /// <summary>
        /// Notify the user of an error notification event,
        /// using a OK message box with a error icon
        /// </summary>
        /// <param name="notification_event">Notification event</param>
        public void NotifyError(NotificationEvent notification_event)
        {
            MessageBox.Show(notification_event.Message,
                notification_event.Title,
                MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
