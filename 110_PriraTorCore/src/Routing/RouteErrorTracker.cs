/*
 * Decides whether the service must abort because of collected errors, and if so sends an aborting
 * notification, logs the reason and cancels the server's fatal-abort token. Once that token is
 * cancelled, later calls return true at once without checking anything else.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Routing.Notifications;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing
{
    public class RouteErrorTracker
    {
        private PriraTor.Core.Routing.Notifications.INotificationHandler<AbortingNotification> _abortingNotificationHandler;
        private ILogger _logger;


        public RouteErrorTracker(
            PriraTor.Core.Routing.Notifications.INotificationHandler<AbortingNotification> aborting_notification_handler,
            ILogger logger)
        {
            _abortingNotificationHandler = aborting_notification_handler;
            _logger = logger;
        }


        public bool AbortIfTooManyConsecutiveErrors(PriraTor.Routing.IRouteServerContext server_context, ApplicationErrors application_errors)
        {
            if (server_context.AbortFatalTokenSource.IsCancellationRequested)
            {
                return true;
            }

            var abort = false;
            var reason = string.Empty;

            // Tested in order, and only the first match supplies the reason: any unrecoverable
            // error, then three or more out-of-memory errors, then three or more write-file
            // errors. For example, zero unrecoverable, three out-of-memory and five write errors
            // gives the out-of-memory reason.
            if (application_errors.UnrecoverableErrors.Count > 0)
            {
                abort = true;
                reason = "Unrecoverable fatal error detected, aborting service";
            }
            else if (application_errors.OutOfMemoryErrors.Count >= 3)
            {
                abort = true;
                reason = "Too many 'Out of memory' errors detected, aborting service";
            }
            else if (application_errors.WriteFileErrors.Count >= 3)
            {
                abort = true;
                reason = "Too many 'Write file error' errors detected, aborting service";
            }

            // if aborting, trigger a token and log a message
            if (abort)
            {
                // The notification goes out and the reason is logged before the token is
                // cancelled.
                _abortingNotificationHandler.Handle(new AbortingNotification() { Reason = reason });

                _logger.LogWarning(reason);

                server_context.AbortFatalTokenSource.Cancel();
            }

            // Reads the token rather than the local flag, so the result also reflects a cancel
            // made elsewhere.
            return server_context.AbortFatalTokenSource.IsCancellationRequested;
        }
    }
}
