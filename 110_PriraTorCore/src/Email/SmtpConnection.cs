// Written for the build (not shipped): the SMTP connection settings, the email and the sender that the
// routing server, uploads and the desktop use. The sending is handed to MailKit.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FluentResults;
using MailKit.Net.Smtp;
using MailKit.Security;
using Microsoft.Extensions.Logging;
using MimeKit;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common.Notifications;

namespace PriraTor.Core.Email;

/// <summary>
/// Immutable SMTP settings. Null strings become empty, so Validate only needs to test for blank
/// values.
/// </summary>
public class SmtpConnectionOptions : ISmtpConnectionOptions
{
    public SmtpConnectionOptions(string server, int port, string username, string password, EmailSecurityTypes security_type, EmailAuthMethods auth_method, int timeout_seconds, int max_retries)
    {
        Server = server ?? string.Empty;
        Port = port;
        Username = username ?? string.Empty;
        Password = password ?? string.Empty;
        SecurityType = security_type;
        AuthMethod = auth_method;
        TimeoutSeconds = timeout_seconds;
        MaxRetries = max_retries;
    }

    public string Server { get; }
    public int Port { get; }
    public EmailAuthMethods AuthMethod { get; }
    public EmailSecurityTypes SecurityType { get; }
    public string Username { get; }
    public string Password { get; }
    public int TimeoutSeconds { get; }
    public int MaxRetries { get; }

    /// <summary>
    /// Checks run in order, and only the first failure is returned.
    /// </summary>
    public Result Validate()
    {
        if (string.IsNullOrWhiteSpace(Server))
        {
            return Result.Fail("No SMTP server is set");
        }

        // Only ports 1 through 65535 pass.
        if (Port <= 0 || Port > 65535)
        {
            return Result.Fail($"The SMTP port {Port} is not valid");
        }

        // Only NoAuthentication and AutoDetectAuthentication may have no login name; every
        // explicit method needs one.
        if (AuthMethod != EmailAuthMethods.NoAuthentication && AuthMethod != EmailAuthMethods.AutoDetectAuthentication && string.IsNullOrWhiteSpace(Username))
        {
            return Result.Fail("The SMTP authentication method needs a login name");
        }

        return Result.Ok();
    }
}

public class SmtpEmail : ISmtpEmail
{
    /// <summary>
    /// The address arguments are delimited strings that are split into lists; a null attachment
    /// list becomes empty.
    /// </summary>
    public SmtpEmail(string sender_name, string reply_to, bool return_receipt, string to_addresses, string cc_addresses, string bcc_addresses, string subject_text, bool htmlBody, string? body_text, IReadOnlyList<string> attachment_paths)
    {
        SenderName = sender_name ?? string.Empty;
        ReplyTo = reply_to ?? string.Empty;
        ReturnReceipt = return_receipt;
        ToAddresses = SplitAddresses(to_addresses);
        CcAddresses = SplitAddresses(cc_addresses);
        BccAddresses = SplitAddresses(bcc_addresses);
        SubjectText = subject_text ?? string.Empty;
        SendBodyAsHtml = htmlBody;
        BodyText = body_text;
        AttachmentPaths = attachment_paths ?? [];
    }

    public string SenderName { get; }
    public string ReplyTo { get; }
    public bool ReturnReceipt { get; }
    public IReadOnlyList<string> ToAddresses { get; }
    public IReadOnlyList<string> CcAddresses { get; }
    public IReadOnlyList<string> BccAddresses { get; }
    public string SubjectText { get; }
    public bool SendBodyAsHtml { get; }
    public string? BodyText { get; }
    public IReadOnlyList<string> AttachmentPaths { get; }

    /// <summary>
    /// Needs at least one To address. Every To, Cc and Bcc entry must parse as a mailbox, and the
    /// first bad one is reported. Attachment files must exist when this runs.
    /// </summary>
    public Result Validate()
    {
        if (ToAddresses.Count == 0)
        {
            return Result.Fail("The email has no recipient");
        }

        foreach (var address in ToAddresses.Concat(CcAddresses).Concat(BccAddresses))
        {
            if (!MailboxAddress.TryParse(address, out _))
            {
                return Result.Fail($"'{address}' is not a valid email address");
            }
        }

        var missing = AttachmentPaths.FirstOrDefault(path => !File.Exists(path));
        return missing == null ? Result.Ok() : Result.Fail($"The attachment '{missing}' does not exist");
    }

    /// <summary>
    /// Splits on semicolons and commas, trims each part and drops empty ones, so "one; two,," gives
    /// "one" and "two". Null gives an empty list.
    /// </summary>
    private static IReadOnlyList<string> SplitAddresses(string addresses)
    {
        return (addresses ?? string.Empty)
            .Split([';', ','], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .ToList();
    }
}

public static class SmtpConnection
{
    /// <summary>
    /// Sends the email, retrying up to the options' retry count; a failure is logged and reported to
    /// the event notifier.
    /// </summary>
    public static Result SendEmail(ISmtpConnectionOptions options, ISmtpEmail email, IEventNotifier event_notifier, ILogger logger)
    {
        // Only the first error's message reaches the notifier, and a null notifier is allowed.
        var result = Send(options, email, logger);
        if (result.IsFailed)
        {
            event_notifier?.NotifyError(new NotificationEvent("Unable to send email: " + result.Errors.First().Message, "Email"));
        }
        return result;
    }

    /// <summary>
    /// As SendEmail, and reports the success to the event notifier too.
    /// </summary>
    public static Result SendEmailWithDisplay(ISmtpConnectionOptions options, ISmtpEmail email, IEventNotifier event_notifier, ILogger logger)
    {
        var result = SendEmail(options, email, event_notifier, logger);
        if (result.IsSuccess)
        {
            // The success notice lists only the To addresses, not Cc or Bcc.
            event_notifier?.NotifyInformation(new NotificationEvent("Email sent to " + string.Join("; ", email.ToAddresses), "Email"));
        }
        return result;
    }

    /// <summary>
    /// Connects and authenticates, then disconnects without sending.
    /// </summary>
    public static Result TestConnection(ISmtpConnectionOptions options, ILogger logger)
    {
        // Only the options are checked here, since no email is involved.
        var validity = options.Validate();
        if (validity.IsFailed)
        {
            return validity;
        }

        try
        {
            using var client = Connect(options);
            // Disconnect(true) ends the session politely before the client is disposed.
            client.Disconnect(true);
            return Result.Ok();
        }
        catch (Exception ex)
        {
            logger.LogWarning("SMTP connection test to {server}:{port} failed: {message}", options.Server, options.Port, ex.Message);
            return Result.Fail(ex.Message);
        }
    }

    private static Result Send(ISmtpConnectionOptions options, ISmtpEmail email, ILogger logger)
    {
        // Options and email errors are merged, so a failure in either stops the send before any
        // connection is made.
        var validity = Result.Merge(options.Validate(), email.Validate());
        if (validity.IsFailed)
        {
            logger.LogWarning("Email not sent: {message}", validity.Errors.First().Message);
            return validity;
        }

        MimeMessage message = BuildMessage(options, email);
        // This is the total number of attempts, not retries added to a first try: 3 gives three
        // tries, while 0 or a negative value still gives one.
        int attempts = Math.Max(1, options.MaxRetries);
        Exception? last_error = null;

        // Each attempt opens a fresh connection; the message is built once and reused.
        for (int attempt = 1; attempt <= attempts; attempt++)
        {
            try
            {
                using var client = Connect(options);
                client.Send(message);
                client.Disconnect(true);
                logger.LogInformation("Email '{subject}' sent to {to}", email.SubjectText, string.Join("; ", email.ToAddresses));
                return Result.Ok();
            }
            catch (Exception ex)
            {
                last_error = ex;
                logger.LogWarning("Sending email (attempt {attempt} of {attempts}) failed: {message}", attempt, attempts, ex.Message);
            }
        }

        // Only the last attempt's exception message is returned.
        return Result.Fail(last_error?.Message ?? "Unable to send email");
    }

    /// <summary>
    /// Returns a connected client, authenticated when required, which the caller must dispose. If
    /// any step throws, the client is disposed and the exception passes on.
    /// </summary>
    private static SmtpClient Connect(ISmtpConnectionOptions options)
    {
        var client = new SmtpClient();
        try
        {
            if (options.TimeoutSeconds > 0)
            {
                // Seconds become milliseconds, so 30 gives 30000. A value of 0 or less keeps the
                // library's default.
                client.Timeout = options.TimeoutSeconds * 1000;
            }

            // Explicit security upgrades the plain connection with STARTTLS; implicit security
            // uses TLS from the first byte. Any other value uses no encryption.
            var security = options.SecurityType switch
            {
                EmailSecurityTypes.ExplicitSSLTLS => SecureSocketOptions.StartTls,
                EmailSecurityTypes.ImplicitSSLTLS => SecureSocketOptions.SslOnConnect,
                _ => SecureSocketOptions.None
            };
            client.Connect(options.Server, options.Port, security);

            string? mechanism = options.AuthMethod switch
            {
                EmailAuthMethods.LoginAuthentication => "LOGIN",
                EmailAuthMethods.PlainAuthentication => "PLAIN",
                EmailAuthMethods.CramMD5Authentication => "CRAM-MD5",
                EmailAuthMethods.NtlmAuthentication => "NTLM",
                _ => null
            };

            // Narrows the server's advertised mechanisms to the chosen one, so Authenticate can
            // only use it. If the server did not offer it, the set ends up empty.
            if (mechanism != null)
            {
                client.AuthenticationMechanisms.RemoveWhere(m => !string.Equals(m, mechanism, StringComparison.OrdinalIgnoreCase));
            }

            // Authenticates for every method except NoAuthentication. AutoDetect also skips it
            // when there is no login name or the server offers no mechanisms.
            bool authenticate = options.AuthMethod != EmailAuthMethods.NoAuthentication
                && !(options.AuthMethod == EmailAuthMethods.AutoDetectAuthentication && (string.IsNullOrEmpty(options.Username) || client.AuthenticationMechanisms.Count == 0));
            if (authenticate)
            {
                client.Authenticate(options.Username, options.Password);
            }

            return client;
        }
        catch
        {
            client.Dispose();
            throw;
        }
    }

    private static MimeMessage BuildMessage(ISmtpConnectionOptions options, ISmtpEmail email)
    {
        var message = new MimeMessage();
        // The sender address is ReplyTo when set, otherwise the login name.
        string from_address = !string.IsNullOrWhiteSpace(email.ReplyTo) ? email.ReplyTo : options.Username;
        message.From.Add(new MailboxAddress(email.SenderName, from_address));
        if (!string.IsNullOrWhiteSpace(email.ReplyTo))
        {
            message.ReplyTo.Add(MailboxAddress.Parse(email.ReplyTo));
        }
        if (email.ReturnReceipt)
        {
            // A read receipt is requested to that same sender address.
            message.Headers.Add(HeaderId.DispositionNotificationTo, from_address);
        }
        // Parse would throw on a bad address; Send runs Validate first, so by this point all
        // addresses have parsed.
        message.To.AddRange(email.ToAddresses.Select(MailboxAddress.Parse));
        message.Cc.AddRange(email.CcAddresses.Select(MailboxAddress.Parse));
        message.Bcc.AddRange(email.BccAddresses.Select(MailboxAddress.Parse));
        message.Subject = email.SubjectText;

        var body = new BodyBuilder();
        if (email.SendBodyAsHtml)
        {
            body.HtmlBody = email.BodyText ?? string.Empty;
        }
        else
        {
            body.TextBody = email.BodyText ?? string.Empty;
        }
        foreach (var path in email.AttachmentPaths)
        {
            // Each attachment is read from its path when the message is built.
            body.Attachments.Add(path);
        }
        message.Body = body.ToMessageBody();
        return message;
    }
}
