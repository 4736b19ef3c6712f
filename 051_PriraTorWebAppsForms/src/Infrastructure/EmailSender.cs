/*
 * Sends mail through an SMTP service only after checking that host, port and sender address are
 * configured. These settings are read from the cached notification settings once, at construction,
 * so an existing instance does not see later changes.
 */
using System;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Util.Smtp;

namespace PriraTor.WebApps.Forms.Infrastructure;

public class EmailSender : IEmailSender
{
    private readonly string _host;
    private readonly int _port;
    private readonly string _fromAddress;
    private readonly ISmtpService _smtpService;

    public EmailSender(SettingsManager manager, ISmtpService smtpService)
    {
        _host = manager.Cached.NotificationSettings?.SmtpHostName;
        // A missing settings object or port gives null, which Convert.ToInt32 turns into 0, and
        // Send then rejects it.
        _port = Convert.ToInt32(manager.Cached.NotificationSettings?.SmtpPort);
        _fromAddress = manager.Cached.NotificationSettings?.SmtpFromAdddress;
        _smtpService = smtpService;
    }

    public async Task Send(MailMessage message, CancellationToken cancellationToken)
    {
        if (String.IsNullOrEmpty(_host) || _port == 0 || String.IsNullOrEmpty(_fromAddress))
        {
            throw new Exception("SMTP Server is not set up correctly");
        }

        await _smtpService.SendEmail(message);
    }
}
