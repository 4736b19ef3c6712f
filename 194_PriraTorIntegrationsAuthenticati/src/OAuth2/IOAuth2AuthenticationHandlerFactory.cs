/*
 * Builds an OAuth2 token handler from one set of authentication options.
 */
namespace PriraTor.Integrations.Authentication.OAuth2;

public interface IOAuth2AuthenticationHandlerFactory
{
    IOAuth2AuthenticationHandler Create(OAuth2AuthenticationOptions options);
}
