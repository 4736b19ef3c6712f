/*
 * Turns a MIME email stream into a direct PDF download URL. GetEmailData loads the message,
 * prefers the HTML body over the text body, and URL-decodes it. GetUrlFromEmail then tests that
 * body against host markers in a fixed order and hands it to the first extractor that matches,
 * which returns a URL or an empty string. Some extractors make HTTP calls on the way: the invoice
 * page fetch, the session POST in AttacheEmailHandler, and the redirect lookup in
 * MyobEmailHandler. Handlers are created anew on each call and hold only the logger.
 */
namespace PriraTor.Connectors.EmailLinkExtractor;

using System.Text.RegularExpressions;
using PriraTor.Connectors.EmailLinkExtractor.Handlers;
using MimeKit;
using Microsoft.Extensions.Logging;
using System.Web;

/// <summary>
/// Email Extractor Service.
/// </summary>
/// <param name="logger">Logger.</param>
internal class EmailExtractorService(ILogger logger)
{
    /// <summary>
    /// Logger.
    /// </summary>
    private readonly ILogger _logger = logger;

    /// <summary>
    /// Gets the URL.
    /// </summary>
    /// <param name="email_stream">Email stream.</param>
    /// <returns>URL behind the PDF.</returns>
    public string GetUrl(Stream email_stream)
    {
        // The message is fully parsed before any marker is checked. Parsing errors therefore
        // surface here, before any HTTP work.
        EmailExtractorData email = GetEmailData(email_stream);
        return GetUrlFromEmail(email);
    }

    /// <summary>
    /// Gets the URL from the email.
    /// </summary>
    /// <param name="email">Email.</param>
    /// <returns>Url.</returns>
    internal string GetUrlFromEmail(EmailExtractorData email)
    {
        _logger.LogInformation("Deciding extractor from email body");
        var body = email.Body;
        var subject = email.Subject;
        _logger.LogDebug("Subject found - {subject}", subject);
        
        // Order decides the extractor: the first marker found wins. For example, a body containing
        // both "in.xero.com" and "paydirect.myob.com" goes to GetXeroDownloadUrl.
        if (body.Contains("in.xero.com"))
        {
            _logger.LogInformation("Using Xero extractor");
            return GetXeroDownloadUrl(body);
        }

        var myob_handler = new MyobEmailHandler(_logger);
        if (myob_handler.CanHandle(body))
        {
            return myob_handler.GetDownloadUrlFromEmail(body, subject);
        }

        if (body.Contains("https://doc.getinvoicesimple.com"))
        {
            _logger.LogInformation("Using Invoice Simple extractor");
            return GetInvoiceSimpleUrl(body);
        }

        var attache_handler = new AttacheEmailHandler(_logger);
        if (attache_handler.CanHandle(body))
        {
            return attache_handler.GetDownloadUrlFromEmail(body, subject);
        }

        if (body.Contains("https://alexapi.mailforalex.com"))
        {
            _logger.LogInformation("Using Attaché (mailforalex) extractor");
            return GetAttacheMailForAlexDownloadUrl(body);
        }

        // Both the percent-encoded and plain forms are checked, so a body that has not been
        // through GetEmailData's decoding still matches.
        if (body.Contains("https:%2F%2Fsquareup.com") || body.Contains("https://squareup.com"))
        {
            _logger.LogInformation("Using SquareUp extractor");
            return GetSquareUpDownloadUrl(body);
        }

        // An empty string is the "no link" signal that the output provider checks before writing
        // anything.
        _logger.LogError("Failed to find suitable extractor");
        return string.Empty;
    }

    /// <summary>
    /// Gets the download URL for the MailForAlex Attaché extractor.
    /// </summary>
    /// <param name="body">Email body.</param>
    /// <returns>Download url.</returns>
    private string GetAttacheMailForAlexDownloadUrl(string body)
    {
        _logger.LogDebug("Attaché (mailforalex) - Body length {length}", body.Length);

        // Only the first match is used, because the loop returns on its first pass. The id must be
        // exactly 23 letters or digits.
        MatchCollection matches = Regex.Matches(body, "https:\\/\\/alexapi\\.mailforalex\\.com\\/bin\\/col1234.asp\\?id=[a-zA-Z0-9]{23}");
        _logger.LogDebug("Found {count} matches", matches.Count);
        foreach (Match match in matches)
        {
            _logger.LogInformation(match.ToString());
            // Because the pattern ends with exactly 23 id characters, the last 23 characters of
            // the match are the id. That id is rebuilt into a different API path with ".pdf"
            // appended.
            string pdf_id = match.ToString().Substring(match.Length - 23);

            return $"https://alexapi.mailforalex.com/api/Document/Legacy?id={pdf_id}.pdf";
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets the download URL for SquareUp.
    /// </summary>
    /// <param name="body">Email body.</param>
    /// <returns>Download url.</returns>
    private string GetSquareUpDownloadUrl(string body)
    {
        _logger.LogDebug("SquareUp - Body length {length}", body.Length);
        // The body is unescaped a second time before matching. The token must be three
        // dot-separated runs of letters, digits, '-' or '_'.
        Match match = Regex.Match(Uri.UnescapeDataString(body), "https:\\/\\/squareup\\.com\\/invoices\\/attachments\\/download\\/pdf\\/invoice\\?token=[a-zA-Z0-9-_]+\\.[a-zA-Z0-9-_]+\\.[a-zA-Z0-9-_]+");
        if (match.Success == false)
        {
            return string.Empty;
        }

        return match.Value!;
    }

    /// <summary>
    /// Gets the Xero download URL.
    /// </summary>
    /// <param name="body">Body.</param>
    /// <returns>Url from email.</returns>
    private string GetXeroDownloadUrl(string body)
    {
        _logger.LogDebug("Xero - Body length {length}", body.Length);
        _logger.LogInformation("Searching for PDF download link");

        // Look for PDF download link
        Match pdf_link_match = Regex.Match(body, "https:\\/\\/in\\.xero\\.com\\/[a-zA-Z0-9]{40}\\/Invoice\\/DownloadPdf");
        if (pdf_link_match.Success)
        {
            _logger.LogInformation("Found PDF download link: {Url}", pdf_link_match.Value);
            return pdf_link_match.Value;
        }

        // Look for invoice link
        _logger.LogInformation("Searching for invoice page link");
        Match invoice_link_match = Regex.Match(body, "https:\\/\\/in\\.xero\\.com\\/[a-zA-Z0-9]{40}");
        if (invoice_link_match.Success)
        {
            _logger.LogInformation("Found invoice page link: {Url}", invoice_link_match.Value);
            string url = invoice_link_match.Value + "/Invoice/DownloadPdf";
            _logger.LogInformation("PDF download link = {Url}", url);
            return url;
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets the invoice simple URL.
    /// </summary>
    /// <param name="body">Email body.</param>
    /// <returns>PDF Url from email.</returns>
    private string GetInvoiceSimpleUrl(string body)
    {
        _logger.LogDebug("Invoice Simple - Body length {length}", body.Length);

        _logger.LogInformation("Searching for invoice page link");
        // Unlike the other extractors, a missing page link throws instead of returning an empty
        // string. The output provider turns that exception into Failed.
        Match invoice_match = Regex.Match(body, "https:\\/\\/doc\\.getinvoicesimple\\.com\\/v\\/[a-z0-9]+\\/[A-Z0-9]+");
        if (invoice_match.Success == false)
        {
            throw new Exception("Could not find invoice page link");
        }

        // Get invoice page
        string html = Task.Run(() => HttpHelper.GetStringAsync(invoice_match.Value, _logger)).GetAwaiter().GetResult();

        // The PDF link is searched for in the fetched page HTML, not in the email. The host allows
        // one optional digit, as in "pdf2.invoicesimple.com".
        Match match = Regex.Match(html, "https:\\/\\/pdf\\d?\\.invoicesimple\\.com\\/[a-zA-Z0-9]+\\.pdf");
        if (match.Success == false)
        {
            return string.Empty;
        }

        return match.Value!;
    }

    /// <summary>
    /// Gets the email data.
    /// </summary>
    /// <param name="email_stream">Email stream.</param>
    /// <returns>Email data.</returns>
    private EmailExtractorData GetEmailData(Stream email_stream)
    {
        // Load email
        EmailExtractorData data = new EmailExtractorData();

        // MimeMessage.Load reads from the stream's current position, so the caller passes a
        // freshly opened stream.
        using (var message = MimeMessage.Load(email_stream))
        {
            data.Subject = message.Subject;
            string body = string.Empty;
            // When neither an HTML nor a text body exists, body stays empty. No marker can match,
            // and GetUrl returns an empty string.
            if (message.HtmlBody != null)
            {
                _logger.LogDebug("Using html body");
                body = message.HtmlBody;
            }
            else if (message.TextBody != null)
            {
                _logger.LogDebug("Using text body");
                body = message.TextBody;
            }

            // UrlDecode turns %XX sequences into characters and '+' into spaces. Percent-encoded
            // links become visible to the plain-text patterns this way.
            data.Body = HttpUtility.UrlDecode(body);

            return data;
        }
    }
}
