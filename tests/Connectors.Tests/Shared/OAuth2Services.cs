using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Integrations.Authentication.OAuth2;

namespace Connectors.Tests.Shared;

/// <summary>
/// The OAuth2 handler factory the server and desktop hosts hand the connectors (176's, as 110's ConnectorServices makes it
/// for a run that shows no sign-in window), its token manager holding the signed-in user's token where one is given.
/// The connectors name their vendors' token endpoints: a test whose stand-in serves the token endpoint gives its address,
/// and the token requests go there on the endpoint's own path.
/// </summary>
internal static class OAuth2Services
{
    public static void Add(IServiceCollection services) => SignedIn((OAuthToken?)null)(services);

    public static Action<IServiceCollection> SignedIn(string access_token) =>
        SignedIn(new OAuthToken { AccessToken = access_token, TokenType = "Bearer", ExpiresAt = DateTimeOffset.UtcNow.AddHours(1) });

    public static Action<IServiceCollection> SignedIn(OAuthToken? token, string? token_endpoint = null) => services =>
    {
        var tokens = new InMemoryOAuth2TokenManager();
        tokens.ForceUpdateAsync(token!, CancellationToken.None).Wait();
        services.AddSingleton<IOAuth2TokenEndpointClientFactory>(p => token_endpoint is null
            ? new TokenEndpointClientFactory(p.GetRequiredService<ILogger>())
            : new StandInTokenEndpoint(new Uri(token_endpoint), p.GetRequiredService<ILogger>()));
        services.AddSingleton<OAuth2AuthorisationFlowFactory>();
        services.AddSingleton<IOAuth2SignInHandler, NotSupportedOAuth2SignInHandler>();
        services.AddSingleton<IOAuth2TokenManager>(tokens);
        services.AddSingleton<IOAuth2AuthenticationHandlerFactory, OAuth2AuthenticationHandlerFactory>();
    };

    private sealed class StandInTokenEndpoint(Uri address, ILogger logger) : IOAuth2TokenEndpointClientFactory
    {
        public IOAuth2TokenEndpointClient Create(TokenEndpointOptions options) =>
            new OAuth2TokenEndpointClient(options with { TokenEndpointUri = new Uri(address, options.TokenEndpointUri.AbsolutePath) }, logger);
    }
}
