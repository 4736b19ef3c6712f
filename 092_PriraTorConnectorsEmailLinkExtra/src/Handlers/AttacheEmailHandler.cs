namespace PriraTor.Connectors.EmailLinkExtractor.Handlers;

using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using System.Text.Json.Nodes;
using System.Text;
using System.Web;

/// <summary>
/// Email handler for Attaché viewers.
/// </summary>
internal class AttacheEmailHandler(ILogger logger) : IEmailHandler
{
    private readonly ILogger _logger = logger;

    /// <summary>
    /// Check if email can be handled.
    /// </summary>
    /// <param name="body">Body.</param>
    /// <returns>True if email can handle.</returns>
    public bool CanHandle(string body)
    {
        // Must be tested after MYOB and Invoice Simple and before mailforalex, because that is the
        // order the service calls it in.
        return body.Contains("https://viewer.attacheonline.com");
    }

    /// <summary>
    /// Get the PDF download URL from the email.
    /// </summary>
    /// <param name="body">Email body.</param>
    /// <returns>PDF download URL.</returns>
    public string GetDownloadUrlFromEmail(string body, string subject)
    {
        _logger.LogInformation("Using Attaché extractor");
        _logger.LogDebug("Attaché - Body length {length}", body.Length);

        // The match runs until the next double quote, so it expects the link inside a quoted HTML
        // attribute.
        MatchCollection viewer_urls = Regex.Matches(body, "https:\\/\\/viewer\\.attacheonline\\.com\\/#\\/Route\\?id=[^\"]+");
        _logger.LogDebug("Found {count} matches", viewer_urls.Count);
        // Only the first viewer link is used; the loop returns on its first pass.
        foreach (Match viewer_url_match in viewer_urls)
        {
            string viewer_url = viewer_url_match.ToString();
            _logger.LogInformation("View invoice url '{url}'", viewer_url);

            AttacheDocumentRequest document_request = DocumentRequestFromViewerUrl(viewer_url);

            // A session token is fetched from the viewer API, and the download URL is built from
            // that token rather than from the id in the email.
            string new_document_token = QueryNewDocumentToken(document_request);

            return BuildDownloadUri(new_document_token);
        }

        return string.Empty;
    }

    /// <summary>
    /// Create an AttacheDocumentRequest for a viewer URL.
    /// </summary>
    /// <param name="viewer_url">URL.</param>
    /// <returns>Request for a document.</returns>
    private AttacheDocumentRequest DocumentRequestFromViewerUrl(string viewer_url)
    {
        Uri uri = new Uri(viewer_url);
        // The query sits inside the fragment, after "#/Route?". Split with a limit of 2 keeps any
        // further '?' inside the query. If there is no '?', index 1 throws.
        string fragment = uri.Fragment.Split('?', 2)[1]; // The fragment of the uri is the part after the '#'
        var parameters = HttpUtility.ParseQueryString(fragment);
        string document_id = parameters["id"];

        _logger.LogInformation("Attaché Request ID '{id}'", document_id);

        return new AttacheDocumentRequest { DocumentId = document_id };
    }

    /// <summary>
    /// Get a new document token for a request.
    /// </summary>
    /// <param name="document_request">Document request.</param>
    /// <returns>Token.</returns>
    private string QueryNewDocumentToken(AttacheDocumentRequest document_request)
    {
        string json = JsonSerializer.Serialize(document_request);
        
        var url = "https://viewer.attacheonline.com/api/Workflow/CreateSession";
        var http_content = new StringContent(json, Encoding.UTF8, "application/json");
        var response = Task.Run(() => HttpHelper.PostStringAsync(url, http_content, _logger)).GetAwaiter().GetResult();

        var json_node = JsonNode.Parse(response);
        // A missing "Token" property gives null, which becomes an empty string. A non-JSON
        // response throws in Parse instead.
        string token = (string)json_node["Token"];
        _logger.LogInformation("Attaché Document Token received: {found}", token != null);
        return token ?? string.Empty;
    }

    /// <summary>
    /// Build the Attaché download URL for the token.
    /// </summary>
    /// <param name="token">Token.</param>
    /// <returns>Download URL.</returns>
    private string BuildDownloadUri(string token)
    {
        // The token is inserted without escaping, so any reserved characters in it pass into the
        // query as they are.
        string query = "t=" + token + "&format=pdf";
        return new UriBuilder("https://viewer.attacheonline.com/api/Documents/Download") { Query = query }.Uri.ToString();
    }
}
