/*
 * Chooses the notifier used for route timeout emails. A real SMTP-backed notifier is returned only
 * when timeout email notification is enabled and the SMTP options pass validation; otherwise a
 * null-object notifier is returned. Settings are read on each `Create` call.
 */
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Email;
using PriraTor.Core.Settings;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing;

internal class RouteTimeoutNotificationEmailFactory
{
    private readonly IApplicationSettingsProvider _configProvider;
    private readonly IEventNotifier _eventNotifier;
    private ILogger _logger;

    public RouteTimeoutNotificationEmailFactory(IApplicationSettingsProvider config_provider, IEventNotifier event_notifier, ILogger logger)
    {
        _configProvider = config_provider;
        _eventNotifier = event_notifier;
        _logger = logger;
    }

    public IRouteNotificationEmail Create()
    {
        var config = _configProvider.AppConfig;
        var route_timeout = config.RouteTimeout;

        if (route_timeout.EmailNotification)
        {
            var smtp_options = new SmtpConnectionOptions(config.SmtpHost, config.SmtpPort, config.SmtpLogin, config.SmtpPassword,
                config.SmtpSecurityType, config.SmtpAuthMethod, config.SmtpTimeoutSeconds, config.SmtpMaxRetryAttempts);

            // When validation fails, only the first error's message is logged, and the method
            // falls through to the null notifier.
            var validity = smtp_options.Validate();

            if (validity.IsSuccess)
            {
                return new RouteNotificationEmail(smtp_options, config.SmtpSendersName, config.SmtpReplyAddress, config.SmtpReturnReceipt,
                    route_timeout.EmailAddresses, _eventNotifier, _logger);
            }

            _logger.LogWarning("Unable to send route timeout notification email due to a configuration issue: {issue}", validity.Errors.First().Message);
        }

        // Reached both when email notification is off and when SMTP settings are invalid; callers
        // cannot tell these two cases apart.
        return new NullRouteNotificationEmail();
    }

    private bool SmtpSettingsAreValid()
    {
        return false;
    }
}
