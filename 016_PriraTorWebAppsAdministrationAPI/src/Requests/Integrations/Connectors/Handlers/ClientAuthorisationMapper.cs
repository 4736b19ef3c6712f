/*
 * Converts a client authorisation from the integrations authentication model into the connector
 * SDK's model. The public Map delegates to private overloads, chosen by argument type, that
 * convert the authorisation type and the OAuth2 details.
 */
using AuthorisationClient = PriraTor.WebApps.Connectors.Sdk.Authorisation;
using IntegrationsAuth = PriraTor.WebApps.Integrations.Authentication;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;

internal static class ClientAuthorisationMapper
{
    public static AuthorisationClient.ClientAuthorisation Map(IntegrationsAuth.ClientAuthorisation input)
    {
        return new AuthorisationClient.ClientAuthorisation()
        {
            Type = Map(input.Type),
            OAuth = input.OAuth == null ? null : Map(input.OAuth),
        };
    }

    private static AuthorisationClient.InteractiveAuthorisationTypes Map(IntegrationsAuth.InteractiveAuthenticationTypes input)
    {
        // Only None and OAuth2 are mapped; any other value, such as an undefined integer cast to
        // the enum, throws ArgumentException.
        return input switch
        {
            IntegrationsAuth.InteractiveAuthenticationTypes.None => AuthorisationClient.InteractiveAuthorisationTypes
                .None,
            IntegrationsAuth.InteractiveAuthenticationTypes.OAuth2 => AuthorisationClient
                .InteractiveAuthorisationTypes.OAuth2,
            _ => throw new ArgumentException($"Interactive authorisation type '{input}' is not supported", nameof(input))
        };
    }
    
    private static AuthorisationClient.OAuth2.OAuth2ClientAuthorisation Map(IntegrationsAuth.OAuth.OAuth2ClientAuthorisation input)
    {
        // AdditionalProperties is copied into a new dictionary, so later additions or removals on
        // the source collection do not reach the mapped object; null stays null.
        return new AuthorisationClient.OAuth2.OAuth2ClientAuthorisation()
        {
            AccessToken = input.AccessToken,
            ExpiresAt = input.ExpiresAt,
            AdditionalProperties = input.AdditionalProperties?.ToDictionary(),
        };
    }
}
