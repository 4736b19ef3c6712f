/*
 * Adds the configured API key to outgoing requests as a custom header so they are authenticated.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Integrations.BRILELIN.Authentication;

internal class ApiKeyAuthenticationHandler : IAuthenticationIntegrationHandler
{
    private readonly ApiKeyAuthentication _settings;
    private readonly ILogger<ApiKeyAuthenticationHandler> _logger;
    private const string ApiKeyHeader = "X-Api-Key";

    public ApiKeyAuthenticationHandler(ApiKeyAuthentication settings, ILogger<ApiKeyAuthenticationHandler> logger)
    {
        _settings = settings;
        _logger = logger;
    }

    /// <summary>
    /// Returns false and leaves the request untouched when the key is null or empty; otherwise the
    /// result is whether the header could be added. previousResponse is not read, so a retry gets
    /// the same outcome.
    /// </summary>
    public async Task<bool> Authenticate(HttpRequestMessage request, CancellationToken cancellationToken = new(), HttpResponseMessage previousResponse = null)
    {
        var apiKey = _settings.ApiKey;
        if (string.IsNullOrEmpty(apiKey))
        {
            _logger.LogWarning("No API Key specified");
            return false;
        }

        _logger.LogDebug("Adding API Key to Prirator request");
        return request.Headers.TryAddWithoutValidation(ApiKeyHeader, apiKey);
    }
}
