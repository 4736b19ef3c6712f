/*
 * Sends email over SMTP through MailKit using notification settings, and records every attempt in
 * an email log. The public send methods first check that the cached settings hold a host, port and
 * from address. They then build or convert a MimeMessage and pass it to internalSend, which
 * connects, optionally authenticates, sends and disconnects. The test path skips that check and
 * uses the settings it is given, which may differ from the cached ones. A send either returns true
 * or rethrows its failure after logging it, so false only comes from the settings check.
 */
using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Util.Smtp.Logging;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using Serilog;
using MailMessage = System.Net.Mail.MailMessage;

namespace PriraTor.WebApps.Util.Smtp;

public class SmtpService : ISmtpService
{
    private readonly SettingsManager _settingsManager;
    private readonly IEncryptionHelper _encryptionHelper;
    private readonly ISmtpLoggingService _smtpLoggingService;
    private readonly ILogger _logger = Log.ForContext<SmtpService>();

    public SmtpService(SettingsManager settingsManager, IEncryptionHelper encryptionHelper, ISmtpLoggingService smtpLoggingService)
    {
        _settingsManager = settingsManager;
        _encryptionHelper = encryptionHelper;
        _smtpLoggingService = smtpLoggingService;
    }

    /// <summary>
    /// Expects settings.SmtpPassword to be encrypted and decrypts it here; an empty password stays
    /// empty and is never passed to Decrypt.
    /// </summary>
    private async Task<bool> internalSend(MimeMessage message, NotificationSettings settings, CancellationToken ct, string source = null, string sourceId = null)
    {
        var host = settings.SmtpHostName;
        var port = 25;
        var user = settings.SmtpUsername;
        var pass = settings.SmtpPassword.IsNullOrEmpty() == false ? _encryptionHelper.Decrypt(settings.SmtpPassword) : String.Empty;

        // A port that does not parse keeps the default of 25, so "587" gives 587 but "" or "abc"
        // gives 25.
        if (int.TryParse(settings.SmtpPort, out var value))
        {
            port = value;
        }

        // Any SmtpSecurity value not matched below keeps Auto, which leaves MailKit to choose
        // based on the port and the server.
        var security = SecureSocketOptions.Auto;

        switch (settings.SmtpSecurity)
        {
            case SmtpSecurity.None:
            {
                _logger.Debug("Using none for SMTP security.");
                security = SecureSocketOptions.None;
                break;
            }
            case SmtpSecurity.StartTls:
            {
                _logger.Debug("Using StartTls (Explicit) SMTP security.");
                security = SecureSocketOptions.StartTls;
                break;
            }
            case SmtpSecurity.SslOnConnect:
            {
                _logger.Debug("Using SslOnConnect (Implicit) SMTP security.");
                security = SecureSocketOptions.SslOnConnect;
                break;
            }
        }

        using (var client = new SmtpClient())
        {
            try
            {
                if (settings.IgnoreSslErrors)
                {
                    client.ServerCertificateValidationCallback = (s, c, h, e) => true;
                }

                await client.ConnectAsync(host, port, security, ct);

                // Authentication runs only when a username is set, so the password is ignored
                // whenever the username is empty.
                if (user.IsNullOrEmpty() == false)
                {
                    _logger.Information($"Authenticating with SMTP server as user {user}");
                    await client.AuthenticateAsync(user, pass, ct);
                }

                var result = await client.SendAsync(message, cancellationToken: ct);
                _logger.Information($"Email successfully sent to {message.To} with response: {result}");
                // On success the log record gets the server response and true; the catch block
                // records the exception message and false instead.
                await _smtpLoggingService.AddEmailLogRecord(message, result, true, source, sourceId);

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Error sending email.");
                await _smtpLoggingService.AddEmailLogRecord(message, ex.Message, false, source, sourceId);
                // Rethrowing after logging means callers receive the original exception rather
                // than a false result.
                throw;
            }
            finally
            {
                // Runs after both success and failure, sending QUIT before the connection closes.
                await client.DisconnectAsync(true, ct);
            }
        }
    }

    /// <summary>
    /// Reads the cached notification settings. It returns false and logs at debug level when the
    /// host, port or from address is empty, so sending is skipped quietly rather than failing.
    /// </summary>
    private bool guardSending()
    {
        if (String.IsNullOrEmpty(_settingsManager.Cached.NotificationSettings.SmtpHostName) ||
            String.IsNullOrEmpty(_settingsManager.Cached.NotificationSettings.SmtpPort) ||
            String.IsNullOrEmpty(_settingsManager.Cached.NotificationSettings.SmtpFromAdddress))
        {
            _logger.Debug(
                $"Missing SMTP settings, please ensure you have a host, port and from address set. Skipping sending email");
            return false;
        }

        return true;
    }

    public async Task<bool> SendEmail(string to, string subject, string body)
    {
        if (!guardSending()) return false;

        using var message = new MimeMessage();
        // Parse accepts an address list, so to may hold several recipients; malformed input throws
        // here, before any connection is made.
        message.To.AddRange(InternetAddressList.Parse(to));
        message.From.Add(new MailboxAddress(_settingsManager.Cached.NotificationSettings.SmtpFromName,
            _settingsManager.Cached.NotificationSettings.SmtpFromAdddress));
        message.Subject = subject;
        // The body is always sent as HTML, so plain text should be escaped by the caller.
        message.Body = new TextPart(MimeKit.Text.TextFormat.Html)
        {
            Text = body
        };

        return await internalSend(message, _settingsManager.Cached.NotificationSettings, CancellationToken.None);
    }

    public async Task<bool> SendEmail(MimeMessage message)
    {
        if (!guardSending()) return false;

        return await internalSend(message, _settingsManager.Cached.NotificationSettings, CancellationToken.None);
    }

    public async Task<bool> SendEmail(MailMessage message, string source = null, string sourceId = null)
    {
        if (!guardSending()) return false;

        // Marks the caller's message as HTML before conversion, so plain-text bodies are also
        // delivered as HTML.
        message.IsBodyHtml = true;
        var msg = MimeMessage.CreateFromMailMessage(message);
        return await internalSend(msg, _settingsManager.Cached.NotificationSettings, CancellationToken.None, source, sourceId);
    }


    /// <summary>
    /// Uses the given settings instead of the cached ones and skips guardSending, so settings can
    /// be tried before they are stored; the log source is "Test Email".
    /// </summary>
    public async Task<bool> SendTestEmail(string toAddress, NotificationSettings settings)
    {
        using var message = new MimeMessage();
        message.To.Add(new MailboxAddress(toAddress, toAddress));
        message.From.Add(new MailboxAddress(settings.SmtpFromName, settings.SmtpFromAdddress));
        // Replies to the test message go back to the configured from address.
        message.ReplyTo.Add(InternetAddress.Parse(settings.SmtpFromAdddress));
        message.Subject = "Test Email";
        message.Body = new TextPart(MimeKit.Text.TextFormat.Html)
        {
            Text = $"If you are reading this your notification settings are working. </br></br> <a href=\"{settings.EmailUrl}\"> Click here to open PriraTor WebApps</a>"
        };

        if (settings.SmtpPassword.IsNullOrEmpty() == false)
        {
            // encrypt password as internalSend expects it encrypted
            settings.SmtpPassword = _encryptionHelper.Encrypt(settings.SmtpPassword);
        }

        return await internalSend(message, settings, CancellationToken.None, "Test Email");
    }
}
