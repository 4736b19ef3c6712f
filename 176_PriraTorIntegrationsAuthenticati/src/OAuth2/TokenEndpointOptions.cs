// Joined from 039_PriraTorWebAppsConnectorsAuthent/src/OAuth2 (the web app's copy of this OAuth2 client), in the namespace this part's files name.
// Missing from the shipped part: what a token endpoint client is made from (OAuth2AuthorisationFlowFactory
// builds it), and the HTTP client and factory that post token requests.
using System.Net;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace PriraTor.Integrations.Authentication.OAuth2;

public record TokenEndpointOptions(Uri TokenEndpointUri, ITokenHttpRequestAuthenticator RequestAuthenticator, bool IgnoreSslCertificateErrors);

/// <summary>
/// Posts a form-encoded token request (RFC 6749) to one token endpoint.
/// </summary>
public class OAuth2TokenEndpointClient : IOAuth2TokenEndpointClient
{
    private readonly TokenEndpointOptions _options;
    private readonly HttpClient _httpClient;

    public OAuth2TokenEndpointClient(TokenEndpointOptions options, ILogger logger)
    {
        _options = options;
        _httpClient = new HttpClient(new DefaultHttpClientHandler(logger) { IgnoreSslCertificateErrors = options.IgnoreSslCertificateErrors });
    }

    public async Task<TokenEndpointResponse> FetchTokenAsync(Dictionary<string, string> requestBody)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, _options.TokenEndpointUri)
        {
            Content = new FormUrlEncodedContent(requestBody)
        };
        _options.RequestAuthenticator?.AddAuthentication(request);

        using var response = await _httpClient.SendAsync(request).ConfigureAwait(false);
        var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

        JToken? content = null;
        try
        {
            content = string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
        }
        catch (Newtonsoft.Json.JsonReaderException)
        {
            // a body that is not JSON leaves Content empty; the status code tells the outcome
        }

        return new TokenEndpointResponse
        {
            Date = response.Headers.Date ?? DateTimeOffset.UtcNow,
            StatusCode = response.StatusCode,
            Content = content
        };
    }
}

public class TokenEndpointClientFactory : IOAuth2TokenEndpointClientFactory
{
    private readonly ILogger _logger;

    public TokenEndpointClientFactory(ILogger logger)
    {
        _logger = logger;
    }

    public IOAuth2TokenEndpointClient Create(TokenEndpointOptions options) => new OAuth2TokenEndpointClient(options, _logger);
}
