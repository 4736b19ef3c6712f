using System.Text;

namespace PriraTor.AuthorityServer.Services;

/// <summary>
/// Interface for sending alert emails to administrators (license expiry, backup failure).
/// </summary>
public interface IAlertMailService
{
    /// <summary>
    /// Returns true if the SMTP server is configured and alert emails can be sent.
    /// </summary>
    bool IsConfigured();

    /// <summary>
    /// Sends an alert email to the configured admin recipient.
    /// </summary>
    /// <param name="subject">Email subject line.</param>
    /// <param name="html_body">HTML body content.</param>
    /// <param name="cancellation_token">Cancellation token.</param>
    /// <returns>True if the email was sent successfully, false otherwise.</returns>
    Task<bool> SendAlertAsync(string subject, StringBuilder html_body, CancellationToken cancellation_token);
}
