// Written for the build: the SMTP sender Startup builds from the Smtp settings, and the alert mailer
// (IAlertMailService) that sends to the alert addresses through it. Mail goes out with the
// framework's SmtpClient.
using System.Net;
using System.Net.Mail;
using System.Text;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Services;

namespace PriraTor.AuthorityServer.Mail
{
    /// <summary>
    /// Holds the SMTP settings as settable properties and sends HTML mail with them. Each send
    /// opens its own SmtpClient, so no connection is kept between sends.
    /// </summary>
    public class MailService
    {
        private readonly ILogger<MailService> _logger;

        public MailService(ILogger<MailService> logger)
        {
            _logger = logger;
        }

        public string Server { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FromAddress { get; set; }
        public string FromName { get; set; }

        /// <summary>
        /// Only the server and the sender address are required, because SendAsync falls back to
        /// port 25 when Port is unset and to no credentials when Username is unset.
        /// </summary>
        public bool IsConfigured() => !string.IsNullOrEmpty(Server) && !string.IsNullOrEmpty(FromAddress);

        /// <summary>
        /// Returns true only when the message was handed to the SMTP server. A missing
        /// configuration, a malformed address, a send failure or a cancellation is logged and
        /// returns false instead of throwing, so callers must check the result.
        /// </summary>
        public async Task<bool> SendAsync(IEnumerable<string> to_addresses, string subject, string html_body, CancellationToken cancellation_token)
        {
            if (!IsConfigured())
            {
                _logger.LogWarning("Mail '{Subject}' not sent: SMTP is not configured", subject);
                return false;
            }

            try
            {
                using var message = new MailMessage
                {
                    From = new MailAddress(FromAddress, FromName),
                    Subject = subject,
                    Body = html_body,
                    IsBodyHtml = true,
                };
                // Add throws on a malformed address, and the catch below turns that into false, so
                // one bad address stops the whole message. An empty list leaves no recipients, and
                // SendMailAsync then fails the same way.
                foreach (var address in to_addresses)
                {
                    message.To.Add(address);
                }

                // A Port of 0 or less falls back to the standard SMTP port. For example, Port = 0
                // connects to Server:25, while Port = 587 uses 587.
                using var client = new SmtpClient(Server, Port > 0 ? Port : 25);
                // Credentials are attached only when a username is set; otherwise the client sends
                // without authentication.
                if (!string.IsNullOrEmpty(Username))
                {
                    client.Credentials = new NetworkCredential(Username, Password);
                }
                await client.SendMailAsync(message, cancellation_token);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Sending mail '{Subject}' failed", subject);
                return false;
            }
        }
    }

    /// <summary>
    /// Sends alerts to AlertEmailAddresses through the shared MailService. The StringBuilder body
    /// is turned into a string only once a send will actually happen.
    /// </summary>
    public class AlertMailService : IAlertMailService
    {
        private readonly ILogger<AlertMailService> _logger;
        private readonly MailService _mail;

        public AlertMailService(ILogger<AlertMailService> logger, MailService mail)
        {
            _logger = logger;
            _mail = mail;
        }

        public string[] AlertEmailAddresses { get; set; }

        /// <summary>
        /// A null or empty address list counts as not configured, because the lifted comparison
        /// null &gt; 0 is false.
        /// </summary>
        public bool IsConfigured() => _mail.IsConfigured() && AlertEmailAddresses?.Length > 0;

        public Task<bool> SendAlertAsync(string subject, StringBuilder html_body, CancellationToken cancellation_token)
        {
            if (!IsConfigured())
            {
                _logger.LogWarning("Alert '{Subject}' not sent: no SMTP server or alert address is configured", subject);
                return Task.FromResult(false);
            }
            // The Task from MailService is returned directly, so its true or false result, with
            // its own logging of failures, reaches the caller unchanged.
            return _mail.SendAsync(AlertEmailAddresses, subject, html_body.ToString(), cancellation_token);
        }
    }
}
