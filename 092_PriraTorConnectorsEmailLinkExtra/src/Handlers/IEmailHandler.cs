namespace PriraTor.Connectors.EmailLinkExtractor.Handlers;

/// <summary>
/// Email handler.
/// </summary>
internal interface IEmailHandler
{
    /// <summary>
    /// Check if email can be handled.
    /// </summary>
    /// <param name="body">Body.</param>
    /// <returns>True if email can handle.</returns>
    bool CanHandle(string body);

    /// <summary>
    /// Get the PDF download URL from the email.
    /// </summary>
    /// <param name="body">Email body.</param>
    /// <returns>PDF download URL.</returns>
    string GetDownloadUrlFromEmail(string body, string subject);
}
