/*
 * Chooses the authentication handler for outgoing integration requests from the integration
 * settings: an API key handler when a key is configured, otherwise a no-op handler.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Integrations.BRILELIN.Authentication;

public class AuthenticationIntegrationHandlerFactory : IAuthenticationIntegrationHandlerFactory
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly SettingsModel _settings;

    public AuthenticationIntegrationHandlerFactory(ILoggerFactory loggerFactory, SettingsModel settings)
    {
        _loggerFactory = loggerFactory;
        _settings = settings;
    }

    public IAuthenticationIntegrationHandler GetAuthentication()
    {
        // Null and empty keys both fall through to the no-op handler; a new handler and logger are
        // created on every call.
        if (!string.IsNullOrEmpty(_settings.IntegrationSettings.ApiKey))
        {
            return new ApiKeyAuthenticationHandler(new ApiKeyAuthentication(_settings.IntegrationSettings.ApiKey),
                _loggerFactory.CreateLogger<ApiKeyAuthenticationHandler>());
        }

        return new NoOpAuthenticationHandler();
    }
}
