/*
 * Decides from the shared error counters whether routing should abort. When a limit is hit, it
 * sends an aborting notification, logs the reason and cancels the server's fatal-abort token.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Routing.Notifications;
using PriraTor.Routing;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Managers
{
    public class RouteErrorManager
    {
        private INotificationHandler<AbortingNotification> _abortingNotificationHandler;
        private ILogger _logger;

        public RouteErrorManager(INotificationHandler<AbortingNotification> aborting_notification_handler, ILogger logger)
        {
            _abortingNotificationHandler = aborting_notification_handler;
            _logger = logger;
        }

        /// <summary>
        /// Returns true when the fatal-abort token is cancelled, whether by this call or earlier by
        /// anything else.
        /// </summary>
        public bool AbortIfTooManyConsecutiveErrors(IRouteServerContext server_context, ApplicationErrors application_errors)
        {
            // Once the token is cancelled, no further checks or notifications happen, so this
            // method sends the notification at most once per token.
            if (!server_context.AbortFatalTokenSource.IsCancellationRequested)
            {
                var too_many_errors = false;
                string reason = null;
                // Checked in order, first match wins: any unrecoverable error, then 3 or more
                // out-of-memory errors, then 3 or more write-file errors. Two of each aborts
                // nothing.
                if (application_errors.UnrecoverableErrors.Count > 0)
                {
                    too_many_errors = true;
                    reason = "Unrecoverable fatal error detected, aborting service";
                }
                else if (application_errors.OutOfMemoryErrors.Count >= 3)
                {
                    too_many_errors = true;
                    reason = "Too many 'Out of memory' errors detected, aborting service";
                }
                else if (application_errors.WriteFileErrors.Count >= 3)
                {
                    too_many_errors = true;
                    reason = "Too many 'Write file error' errors detected, aborting service";
                }

                if (too_many_errors)
                {
                    _abortingNotificationHandler.Handle(new AbortingNotification()
                    {
                        Reason = reason
                    });
                    _logger.LogWarning(reason);
                    server_context.AbortFatalTokenSource.Cancel();
                }
            }

            return server_context.AbortFatalTokenSource.IsCancellationRequested;
        }
    }
}
