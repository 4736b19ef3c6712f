/*
 * Wraps another notifier so every notification's message is written to an ILogger first and only
 * then passed on unchanged; the title is not logged. Because logging comes before forwarding, the
 * message is already logged even if the wrapped notifier throws.
 */
namespace PriraTor.Core.Common.Notifications
{
    public class EventNotifierWithLogging : IEventNotifier
    {
        private readonly IEventNotifier _decoratee;
        private readonly Microsoft.Extensions.Logging.ILogger _logger;

        public EventNotifierWithLogging(Microsoft.Extensions.Logging.ILogger logger, IEventNotifier decoratee)
        {
            _logger = logger;
            _decoratee = decoratee;
        }

        public void NotifyInformation(NotificationEvent notification_event)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(_logger, notification_event.Message);
            _decoratee.NotifyInformation(notification_event);
        }

        public void NotifyWarning(NotificationEvent notification_event)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(_logger, notification_event.Message);
            _decoratee.NotifyWarning(notification_event);
        }

        public void NotifyError(NotificationEvent notification_event)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(_logger, notification_event.Message);
            _decoratee.NotifyError(notification_event);
        }
    }
}
