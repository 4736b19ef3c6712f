namespace PriraTor.Connectors.EmailLinkExtractor;

using System.Net;
using Microsoft.Extensions.Logging;

/// <summary>
/// Helper class for sending HTTP GET requests.
/// </summary>
internal static class HttpHelper
{
    /// <summary>
    /// GET string from URL.
    /// </summary>
    /// <param name="url">URL.</param>
    /// <returns>String.</returns>
    public static async Task<string> GetStringAsync(string url, ILogger logger)
    {
        // A new HttpClient is created and disposed on each call.
        logger.LogInformation("HTTP GET {RequestUrl}", url);
        using var http_client = new HttpClient();
        return await http_client.GetStringAsync(url).ConfigureAwait(false);
    }

    /// <summary>
    /// POST string body, return string.
    /// </summary>
    /// <param name="url">Url.</param>
    /// <param name="content">HTTP content.</param>
    /// <returns>Resulting string.</returns>
    public static async Task<string> PostStringAsync(string url, HttpContent content, ILogger logger)
    {
        logger.LogInformation("HTTP POST {RequestUrl}", url);
        using var http_client = new HttpClient();
        var response = await http_client.PostAsync(url, content).ConfigureAwait(false);

        // The response status is not checked, so an error response body is still returned as text.
        if (response.Content != null)
        {
            return await response.Content.ReadAsStringAsync();
        }

        return string.Empty;
    }

    /// <summary>
    /// Get the redirected URL from a URL.
    /// </summary>
    /// <param name="url">URL.</param>
    /// <returns>Redirected URL.</returns>
    public static async Task<string> GetRedirectedUrl(string url)
    {
        // Auto-redirect is off so the redirect target can be read instead of followed.
        var handler = new HttpClientHandler { AllowAutoRedirect = false };
        string redirected_url = string.Empty;
        using (var client = new HttpClient(handler))
        using (var result = await client.GetAsync(url))
        using (var content = result.Content)
        {
            // Only a 302 Found yields a URL. Any other status, including 301, returns an empty
            // string.
            if (result.StatusCode == HttpStatusCode.Found)
            {
                var headers = result.Headers;
                if (headers != null && headers.Location != null)
                {
                    redirected_url = headers.Location.AbsoluteUri;
                }
            }
        }

        return redirected_url;
    }
}
