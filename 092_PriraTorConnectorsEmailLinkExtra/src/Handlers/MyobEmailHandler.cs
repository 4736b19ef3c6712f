namespace PriraTor.Connectors.EmailLinkExtractor.Handlers;

using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

/// <summary>
/// Email handler for MYOB.
/// </summary>
internal class MyobEmailHandler(ILogger logger) : IEmailHandler
{
    private readonly ILogger _logger = logger;

    /// <summary>
    /// Must equal the named group in the invoice-number pattern.
    /// </summary>
    private const string MYOB_INVOICE_NUMBER = "invoice_number";

    /// <summary>
    /// Check if email can be handled.
    /// </summary>
    /// <param name="body">Body.</param>
    /// <returns>True if email can handle.</returns>
    public bool CanHandle(string body)
    {
        return body.Contains("paydirect.myob.com");
    }

    /// <summary>
    /// Get the PDF download URL from the email.
    /// </summary>
    /// <param name="body">Email body.</param>
    /// <returns>PDF download URL.</returns>
    public string GetDownloadUrlFromEmail(string body, string subject)
    {
        _logger.LogInformation("Using MYOB extractor");
        string view_invoice_url = ExtractInvoiceUrl(body);

        _logger.LogDebug("View invoice url '{url}'", view_invoice_url);

        // Extract the hash
        Uri view_invoice_uri = new Uri(view_invoice_url);
        // The host is checked because the URL may come from a redirect's Location header and could
        // point anywhere.
        if (IsPayDirectUri(view_invoice_uri) == false)
        {
            _logger.LogWarning("Invoice url host '{host}' is not a MYOB PayDirect host", view_invoice_uri.Host);
            throw new Exception("Invoice url is not a MYOB PayDirect url");
        }

        string download_hash = ExtractHashFromUri(view_invoice_uri);

        // Get the invoice number
        string invoice_number = ExtractInvoiceNumber(subject, body);

        // Create the download URI
        return $"https://{view_invoice_uri.Host}/download/invoice/{download_hash}/{invoice_number}.pdf";
    }

    /// <summary>
    /// Attempt to extract the invoice number from the email subject or body.
    /// </summary>
    /// <param name="subject">Email subject.</param>
    /// <param name="body">Email body.</param>
    /// <returns>The invoice number.</returns>
    private string ExtractInvoiceNumber(string subject, string body)
    {
        // The number must be followed by whitespace or a semicolon. "Invoice INV-001 " yields
        // "INV-001", but the number at the very end of the text does not match.
        Regex regex = new Regex("[Ii]nvoice (?<invoice_number>[A-Z0-9_-]+)(?=(\\s|;))"); // Whitespace or a semicolon - to differentiate it from part of a longer code 
        // The subject is checked before the body; if neither matches, the method throws.
        Match match = regex.Match(subject);
        if (match.Success)
        {
            string invoice_number = match.Groups[MYOB_INVOICE_NUMBER].Value;
            _logger.LogDebug("Invoice number found in email subject '{invoice_number}'", invoice_number);
            return invoice_number;
        }

        match = regex.Match(body);
        if (match.Success)
        {
            string invoice_number = match.Groups[MYOB_INVOICE_NUMBER].Value;
            _logger.LogDebug("Invoice number found in email body '{invoice_number}'", invoice_number);
            return invoice_number;
        }

        throw new Exception("Couldn't find Invoice Number");
    }

    /// <summary>
    /// Attempt to extract the invoice url from the email body.
    /// </summary>
    /// <param name="body">Email body.</param>
    /// <returns>The invoice url.</returns>
    private string ExtractInvoiceUrl(string body)
    {
        // Check if email has a tracking link.
        Match tracking_match = Regex.Match(body, "https://mandrillapp\\.com/[^\"]+paydirect\\.myob\\.com[^\"]+");
        
        // Retrieve the actual URL from the tracking link.
        // The tracking link returns a 302/Found status and the redirect URL is in the Location header
        if (tracking_match.Success)
        {
            // A tracking link takes priority over a direct PayDirect link in the same body.
            string tracking_url = tracking_match.Value;
            _logger.LogDebug("Getting redirect for tracking url '{tracking_url}'", tracking_url);
            // An empty result, when the response is not a 302, makes the later Uri constructor
            // throw.
            return Task.Run(() => HttpHelper.GetRedirectedUrl(tracking_url)).GetAwaiter().GetResult();
        }
        else
        {
            // If no tracking link in the body, try search for the standard URL, either nz.paydirct.myob.com or paydirect.myob.com
            var payment_match = Regex.Match(body, "https://(nz\\.)?paydirect\\.myob\\.com[^\"]+");
            if (payment_match.Success == false)
            {
                // An empty string here makes the Uri constructor in the caller throw.
                return string.Empty;
            }
            return payment_match.Value!;
        }
    }

    /// <summary>
    /// Check that the URI is an https URI on paydirect.myob.com or one of its subdomains.
    /// </summary>
    /// <param name="uri">URI.</param>
    /// <returns>True if the URI points to MYOB PayDirect.</returns>
    private static bool IsPayDirectUri(Uri uri)
    {
        // Only https is accepted, and the host must be paydirect.myob.com or one of its
        // subdomains. Comparing IdnHost uses the punycode form of the host.
        if (uri.Scheme != Uri.UriSchemeHttps)
        {
            return false;
        }

        string host = uri.IdnHost;
        return string.Equals(host, "paydirect.myob.com", StringComparison.OrdinalIgnoreCase)
            || host.EndsWith(".paydirect.myob.com", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Extract the download hash from the URL.
    /// </summary>
    /// <param name="uri">URI.</param>
    /// <returns>Download hash.</returns>
    private string ExtractHashFromUri(Uri uri)
    {
        try
        {
            // Takes the fragment before any '?', then the part after the first '/'. Example:
            // "#/abc123?x=1" gives "abc123". A fragment without '/' throws.
            return uri.Fragment.Split('?', 2)[0].Split('/', 2)[1];
        }
        catch
        {
            _logger.LogWarning("Failed to extract hash from '{url}'", uri.OriginalString);
            throw;
        }
    }
}
