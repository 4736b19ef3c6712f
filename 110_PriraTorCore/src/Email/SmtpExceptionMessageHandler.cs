// Written for the build (not shipped): sends exception and alert emails (a route disabled after errors, an
// integration that lost its authorisation, KFI exceptions) over SMTP with the application's email settings.
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Common.Notifications;
using PriraTor.Placeholders;

namespace PriraTor.Core.Email;

public class SmtpExceptionMessageHandler : ISmtpExceptionMessageHandler
{
    private readonly ApplicationConfiguration _appConfig;
    private readonly UserIdentity _currentUser;
    private readonly IEventNotifier _eventNotifier;
    private readonly ILogger _logger;

    public SmtpExceptionMessageHandler(ApplicationConfiguration app_config, UserIdentity current_user, IEventNotifier event_notifier, ILogger logger)
    {
        _appConfig = app_config;
        _currentUser = current_user;
        _eventNotifier = event_notifier;
        _logger = logger;
    }

    /// <summary>
    /// Placeholders in the addresses, subject and message are replaced first. With no address there
    /// is nothing to send and false is returned.
    /// </summary>
    public bool SendMessage(string to_addresses, string subject, string message, IReadOnlyList<string> attachments, PlaceholderReplacer placeholder_replacer)
    {
        string to = placeholder_replacer?.Replace(to_addresses) ?? to_addresses;
        if (string.IsNullOrWhiteSpace(to))
        {
            _logger.LogWarning("No email address is set for the message '{subject}'", subject);
            return false;
        }

        var connection_options = new SmtpConnectionOptions(_appConfig.SmtpHost, _appConfig.SmtpPort, _appConfig.SmtpLogin, _appConfig.SmtpPassword,
            _appConfig.SmtpSecurityType, _appConfig.SmtpAuthMethod, _appConfig.SmtpTimeoutSeconds, _appConfig.SmtpMaxRetryAttempts);

        // The reply address falls back to the current user's own address.
        string reply_to = string.IsNullOrWhiteSpace(_appConfig.SmtpReplyAddress) ? _currentUser?.Email ?? string.Empty : _appConfig.SmtpReplyAddress;

        var email = new SmtpEmail(_appConfig.SmtpSendersName, reply_to, _appConfig.SmtpReturnReceipt, to, string.Empty, string.Empty,
            placeholder_replacer?.Replace(subject) ?? subject, false, placeholder_replacer?.Replace(message) ?? message, attachments ?? []);

        return SmtpConnection.SendEmail(connection_options, email, _eventNotifier, _logger).IsSuccess;
    }
}
