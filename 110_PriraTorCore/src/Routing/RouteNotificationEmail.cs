/*
 * Sends route notification emails over SMTP using sender, reply-to, receipt and recipient settings
 * fixed at construction, so callers supply only a subject and a body.
 */
using System;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Email;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing;

internal class RouteNotificationEmail : IRouteNotificationEmail
{
    private readonly SmtpConnectionOptions _smtpConnectionOptions;
    private readonly string _senderName;
    private readonly string _replyTo;
    private readonly bool _returnReceipt;
    private readonly string _toAddresses;
    private readonly IEventNotifier _eventNotifier;
    private readonly ILogger _logger;

    public RouteNotificationEmail(SmtpConnectionOptions smtp_connection_options, string sender_name, string reply_to,
        bool return_receipt, string to_addresses, IEventNotifier event_notifier, ILogger logger)
    {
        _smtpConnectionOptions = smtp_connection_options;
        _senderName = sender_name;
        _replyTo = reply_to;
        _returnReceipt = return_receipt;
        _toAddresses = to_addresses;
        _eventNotifier = event_notifier;
        _logger = logger;
    }

    public Result Send(string subject, string message)
    {
        // Each call builds a fresh SmtpEmail, so no message state carries over between sends.
        var email = new SmtpEmail(_senderName, _replyTo, _returnReceipt, _toAddresses, string.Empty, string.Empty, 
            subject, false, message, Array.Empty<string>());

        // The Result from SmtpConnection.SendEmail is returned unchanged, and no retry is
        // attempted here, so callers decide how to treat a failure.
        return SmtpConnection.SendEmail(_smtpConnectionOptions, email, _eventNotifier, _logger);
    }
}
