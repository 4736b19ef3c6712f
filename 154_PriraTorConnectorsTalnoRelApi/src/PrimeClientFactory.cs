using Microsoft.Extensions.Logging;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.TalnoRel.Api;

/// <summary>
/// Missing from the shipped part: builds a <see cref="PrimeClient"/> for a connection. The user signs in with the
/// resource owner password grant of the client registered in the authorisation server, whose token endpoint is
/// "oauth/token" under the service URL; the OAuth2 handler comes from the application's factory.
/// </summary>
public class PrimeClientFactory(ILogger logger, IOAuth2AuthenticationHandlerFactory authentication_handler_factory)
{
    public PrimeClient Create(ConnectionOptions options)
    {
        var handler = authentication_handler_factory.Create(CreateOAuth2AuthenticationOptions(options));
        return new PrimeClient(logger, BaseAddress(options.SiteUrl), handler);
    }

    public static OAuth2AuthenticationOptions CreateOAuth2AuthenticationOptions(ConnectionOptions options) => new()
    {
        GrantType = OAuth2GrantTypes.PasswordCredentials,
        TokenEndpointUri = new Uri(BaseAddress(options.SiteUrl), "oauth/token"),
        ClientAuthenticationMethod = ClientAuthenticationMethods.ClientSecretPost,
        ClientId = options.ClientId,
        ClientSecret = options.ClientSecret,
        Username = options.Username,
        Password = options.Password,
    };

    /// <summary>The client's paths are relative ("jobs", "contacts/{id}"): they go under the service URL's last segment.</summary>
    private static Uri BaseAddress(Uri site_url) =>
        site_url.AbsoluteUri.EndsWith('/') ? site_url : new Uri(site_url.AbsoluteUri + "/");
}
