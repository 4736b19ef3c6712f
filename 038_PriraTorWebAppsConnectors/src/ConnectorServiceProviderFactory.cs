/*
 * Builds a separate dependency-injection container that shares the caller's logger factory and
 * registers the OAuth2 connector services; each Create call returns a new provider.
 */
using PriraTor.WebApps.Connectors.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors;

internal class ConnectorServiceProviderFactory
{
    private readonly ILoggerFactory _loggerFactory;

    public ConnectorServiceProviderFactory(ILoggerFactory loggerFactory)
    {
        _loggerFactory = loggerFactory;
    }
    public ServiceProvider Create()
    {
        var services = new ServiceCollection();
        services.AddSingleton(_loggerFactory);
        // Non-generic ILogger resolves to one logger with an empty category name.
        services.AddSingleton(s => _loggerFactory.CreateLogger(string.Empty));

        // Logger<T> gets the logger factory registered above.
        services.AddSingleton(typeof(ILogger<>), typeof(Logger<>));

        services.AddScoped<IOAuth2TokenEndpointClientFactory, TokenEndpointClientFactory>();
        // Scoped, so token state lasts for one scope of the returned provider.
        services.AddScoped<IOAuth2TokenManager, InMemoryOAuth2TokenManager>();
        services.AddScoped<OAuth2AuthorisationFlowFactory>();
        services.AddScoped<IOAuth2AuthenticationHandlerFactory, OAuth2AuthenticationHandlerFactory>();

        return services.BuildServiceProvider();
    }
}
