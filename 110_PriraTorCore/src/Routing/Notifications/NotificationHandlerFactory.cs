/*
 * Decides what happens when routing reports that it is aborting. NotificationHandlerFactory reads
 * the RoutingEmailOnAbort setting from the shared AppContext. It returns either an email-sending
 * handler, built from its own context, application info, notifier and logger, or a handler that
 * does nothing. SendAbortingEmailHandler reads the SMTP and abort settings from AppConfig when
 * Handle runs, resolves placeholders in the recipient list, attaches or describes the current log,
 * and sends one email. If a send with an attachment fails, it sends once more without the
 * attachment; any exception inside Handle is logged and not rethrown.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Email;
using PriraTor.Core.Logging;
using PriraTor.Core.Placeholders;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Notifications;

/// <summary>
/// Creates instances of <see cref="INotificationHandler{TNotification}"/> for routing events
/// </summary>
internal class NotificationHandlerFactory
{
    /// <summary>
    /// The factory only stores these dependencies so it can pass them unchanged to each
    /// SendAbortingEmailHandler it creates.
    /// </summary>
    private readonly AppContext _appContext;
    private readonly IApplicationInfo _applicationInfo;
    private readonly ILogger _logger;
    private readonly IEventNotifier _eventNotifier;

    public NotificationHandlerFactory(AppContext app_context, IApplicationInfo application_info, IEventNotifier event_notifier, ILogger logger)
    {
        _appContext = app_context;
        _applicationInfo = application_info;
        _logger = logger;
        _eventNotifier = event_notifier;
    }

    /// <summary>
    /// Creates a new instance of an <see cref="INotificationHandler{TNotification}"/> for when routing is aborting.
    /// </summary>
    public INotificationHandler<AbortingNotification> CreateAbortingNotificationHandler()
    {
        // The setting is read on each call, so the handler's type is fixed when it is created, not
        // when Handle later runs.
        if (_appContext.AppConfig.RoutingEmailOnAbort)
        {
            return new SendAbortingEmailHandler(_appContext, _applicationInfo, _eventNotifier, _logger);
        }

        // Returned when abort emails are turned off, so callers can always call Handle without
        // checking the setting or testing for null.
        return new NullNotificationHandler<AbortingNotification>();
    }
}

/// <summary>
/// Null object implementation of <see cref="INotificationHandler{TNotification}"/>, provides no implementation (no-op) of the
/// notification handler (sink).
/// </summary>
/// <typeparam name="TNotification">Type of notification</typeparam>
internal class NullNotificationHandler<TNotification>
    : INotificationHandler<TNotification>
{
    /// <inheritdoc/>
    public void Handle(TNotification notification) { }
}

/// <summary>
/// Sends an email informing that routing is aborting.
/// </summary>
internal class SendAbortingEmailHandler
    : INotificationHandler<AbortingNotification>
{
    private readonly AppContext _appContext;
    private readonly IApplicationInfo _applicationInfo;
    private readonly ILogger _logger;
    private readonly IEventNotifier _eventNotifier;

    public SendAbortingEmailHandler(AppContext app_context, IApplicationInfo application_info, IEventNotifier event_notifier, ILogger logger)
    {
        _appContext = app_context;
        _eventNotifier = event_notifier;
        _applicationInfo = application_info;
        _logger = logger;
    }

    /// <inheritdoc/>
    public void Handle(AbortingNotification notification)
    {
        // Everything is wrapped so that a failure while building or sending the email is logged
        // and Handle returns normally, and the abort in progress is not interrupted by a second
        // exception.
        try
        {
            // Get application configuration
            var appConfig = _appContext.AppConfig;

            // If no TO addresses have been configured then we can't send an email
            if (string.IsNullOrWhiteSpace(appConfig.RoutingAbortEmailAddress))
            {
                _logger.LogWarning("Failed to send Routing abort email - no TO email addresses have been configured by the user");
                // With no recipients nothing else is built or sent; only this warning is logged.
                return;
            }

            // Get placeholder replacer so we can resolve user details
            var settingsSession = PlaceholderReplacerFactory.CreateSession(
                new UserSessionDetailsAdaptor(_appContext),
                ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings),
                _logger
            );

            // Path the TO email addresses through the placeholder replacer
            var toAddresses = settingsSession.Replace(appConfig.RoutingAbortEmailAddress) ?? string.Empty;

            // The instance number also appears in the body and footer, so several service
            // instances on one machine can be told apart.
            var subject = $"PriraTor Routing service (instance {_applicationInfo.InstanceNumber}) is aborting";

            // Build connection options
            var connectionOptions = new SmtpConnectionOptions(
                appConfig.SmtpHost,
                appConfig.SmtpPort,
                appConfig.SmtpLogin,
                appConfig.SmtpPassword,
                appConfig.SmtpSecurityType,
                appConfig.SmtpAuthMethod,
                appConfig.SmtpTimeoutSeconds,
                appConfig.SmtpMaxRetryAttempts);

            // Both stay empty unless the branches below set them; an empty attachmentPath later
            // means no retry is attempted.
            var attachmentPath = string.Empty;
            var logMessage = string.Empty;

            // Determine the current log file, if file logging is enabled and the file exists
            var fileLoggingEnabled = OILogController.Instance.GetLoggerEnabled("File");
            // logFilePath is used only in message text. It is cleared when file logging is off or
            // the file no longer exists, and that choice decides which message branch runs below.
            var logFilePath = fileLoggingEnabled ? ApplicationInstance.LogFilePath : string.Empty;
            if (!string.IsNullOrEmpty(logFilePath) && !File.Exists(logFilePath))
            {
                logFilePath = string.Empty;
            }

            if (appConfig.RoutingAbortAttachLog)
            {
                // The archive is built from ApplicationInstance.LogFilePath directly, not from the
                // checked logFilePath, so this runs even when file logging is off. isFullLog tells
                // whether the whole log was zipped or only a summary.
                var (zippedLogPath, isFullLog) = new SummaryLog(ApplicationInstance.LogFilePath, _logger).GetZippedLogOrSummaryLog(2);
                attachmentPath = zippedLogPath;

                // An empty path means no archive was produced, so the email says that no log is
                // attached.
                if (string.IsNullOrEmpty(attachmentPath))
                {
                    logMessage = "Failed to generate a log file archive on " + System.Environment.MachineName + ". No log could be attached";
                }
                else if (isFullLog)
                {
                    logMessage = "The log file '" + logFilePath + "' is attached";
                }
                else if (fileLoggingEnabled)
                {
                    // logFilePath can be empty here if the file was missing, which leaves empty
                    // quotes in the message.
                    logMessage = "A summary log file is attached as the log file '" + logFilePath + "' was too large to attach.";
                }
                else
                {
                    logMessage = $"A summary log file is attached as file logging is not currently enabled for PriraTor Routing service (instance {_applicationInfo.InstanceNumber}) on {System.Environment.MachineName}.";
                }
            }
            else if (!string.IsNullOrEmpty(logFilePath))
            {
                // When attaching is off, a non-empty logFilePath means file logging is on and the
                // file exists, so only its location is reported.
                logMessage = "The log file is stored at '" + logFilePath + "' on " + System.Environment.MachineName;
            }
            else if (fileLoggingEnabled)
            {
                // Reached when logging is on but the existence check cleared logFilePath, so the
                // path is quoted from ApplicationInstance instead.
                logMessage = "The log file '" + ApplicationInstance.LogFilePath + "' is missing on " + System.Environment.MachineName;
            }
            else
            {
                logMessage = $"File logging is currently not enabled for PriraTor Routing service (instance {_applicationInfo.InstanceNumber}) on {System.Environment.MachineName}";
            }

            // The header carries the abort reason from the notification. Header and footer are
            // reused by both send attempts, so only logMessage differs between them.
            var bodyHeader = $"This is an automatically generated notification that the PriraTor Routing service on {System.Environment.MachineName} is shutting down due to an unrecoverable error.\nInstance: {_applicationInfo.InstanceNumber}\nReason: '{notification.Reason}'\n\n";
            var bodyFooter = $"\n\nThis notification can be configured or disabled using the Workstation Options in the PriraTor application (instance {_applicationInfo.InstanceNumber}) installed on {System.Environment.MachineName}.";

            // Build email object
            var email = new SmtpEmail(
                appConfig.SmtpSendersName,
                appConfig.SmtpReplyAddress,
                appConfig.SmtpReturnReceipt,
                toAddresses,
                string.Empty,
                string.Empty,
                subject,
                false,
                bodyHeader + logMessage + bodyFooter,
                new[] { attachmentPath }
            );

            // The first attempt includes the attachment path chosen above.
            var sendResult = SmtpConnection.SendEmail(connectionOptions, email, _eventNotifier, _logger);
            if (sendResult.IsSuccess)
            {
                // Success ends handling here, so the fallback below runs only after a failed first
                // send.
                return;
            }

            // Some servers may refuse to send the email if there is a file attached (virus scanning)
            // Try again without the file attached
            if (string.IsNullOrEmpty(attachmentPath))
            {
                // With nothing attached, a retry would send the same email again, so a failure
                // ends here.
                return;
            }

            // The log description is replaced because the retry carries no file.
            logMessage = "Unable to attach log due to unexpected error on " + System.Environment.MachineName;

            email = new SmtpEmail(
                appConfig.SmtpSendersName,
                appConfig.SmtpReplyAddress,
                appConfig.SmtpReturnReceipt,
                toAddresses,
                string.Empty,
                string.Empty,
                subject,
                false,
                bodyHeader + logMessage + bodyFooter,
                Array.Empty<string>()
            );

            // Second and last attempt, sent with no attachments; its result is not examined.
            SmtpConnection.SendEmail(connectionOptions, email, _eventNotifier, _logger);
        }
        catch (Exception e)
        {
            // The exception object is passed as the value of a single message placeholder.
            _logger.LogError("{ex}", e);
        }
    }
}
