/*
 * Converts interactive authorisation parameters from the integration services client into the
 * authentication module's options. The public Map picks the interactive type and, when OAuth
 * parameters are present, maps them field by field, translating the grant type, splitting the
 * scope and choosing how the client authenticates at the token endpoint. Enum values without a
 * matching case throw ArgumentException, so a new client value needs a new arm here.
 */
using IntegrationClient = PriraTor.IntegrationServices.Client;
using AuthenticationModels = PriraTor.WebApps.Integrations.Authentication;
using PriraTor.WebApps.Integrations.Authentication.OAuth;

namespace PriraTor.WebApps.Integrations.BRILELIN;

public static class InteractiveAuthenticationOptionsMapper
{
    public static AuthenticationModels.InteractiveAuthenticationOptions Map(IntegrationClient.InteractiveAuthorisationParameters input)
    {
        // Initializers run in order, so an unsupported Type throws before the OAuth parameters are
        // read; OAuth stays null when the input has none.
        return new AuthenticationModels.InteractiveAuthenticationOptions
        {
            Type = Map(input.Type),
            OAuth = input.OAuth is null ? null : Map(input.OAuth)
        };
    }

    private static OAuth2AuthenticationOptions Map(IntegrationClient.OAuth2AuthorisationParameters input)
    {
        // Scope is a space-separated string split into an array with empty entries dropped: "read
        // write" gives ["read", "write"], and a null scope gives an empty array. The other values,
        // the client secret included, are copied as they are.
        return new OAuth2AuthenticationOptions
        {
            AuthorizationEndpointAdditionalParameters = input.AuthorizationEndpointAdditionalParameters,
            AuthorizationEndpointUri = input.AuthorizationEndpointUri,
            ClientAuthenticationMethod = DetermineOAuthClientAuthenticationMode(input),
            ClientId = input.ClientId,
            ClientSecret = input.ClientSecret,
            GrantType = Map(input.GrantType),
            IgnoreSslCertificateErrors = input.IgnoreSslCertificateErrors,
            RedirectUri = input.RedirectUri,
            Scope = input.Scope?.Split(" ", StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>(),
            TokenEndpointAdditionalParameters = input.TokenEndpointAdditionalParameters,
            TokenEndpointUri = input.TokenEndpointUri
        };
    }

    private static AuthenticationModels.InteractiveAuthenticationTypes Map(IntegrationClient.InteractiveAuthorisationTypes input)
    {
        return input switch
        {
            IntegrationClient.InteractiveAuthorisationTypes.OAuth2 => AuthenticationModels.InteractiveAuthenticationTypes.OAuth2,
            IntegrationClient.InteractiveAuthorisationTypes.Basic => AuthenticationModels.InteractiveAuthenticationTypes.Basic,
            _ => throw new ArgumentException($"Interactive authorisation type '{input}' is not supported", nameof(input))
        };
    }

    private static OAuth2GrantTypes Map(IntegrationClient.OAuth2GrantTypes input)
    {
        // Only the spelling of the authorisation-code value changes; any other grant type throws.
        return input switch
        {
            IntegrationClient.OAuth2GrantTypes.AuthorisationCode => OAuth2GrantTypes.AuthorizationCode,
            IntegrationClient.OAuth2GrantTypes.ClientCredentials => OAuth2GrantTypes.ClientCredentials,
            _ => throw new ArgumentException($"OAuth grant type '{input}' is not supported", nameof(input))
        };
    }

    /// <summary>
    ///     If the token endpoint is the MYOB platform, we need to use BasicAuth rather than Client Credentials in the POST
    ///     body
    /// </summary>
    private static ClientAuthenticationMethods DetermineOAuthClientAuthenticationMode(
        IntegrationClient.OAuth2AuthorisationParameters options)
    {
        // Compares only Host, so scheme, port and path don't affect the choice, and case is
        // ignored under the current culture; a null TokenEndpointUri throws here.
        if (options.TokenEndpointUri.Host.Equals("secure.myob.com", StringComparison.CurrentCultureIgnoreCase))
            return ClientAuthenticationMethods.BasicAuthHeader;
        return ClientAuthenticationMethods.PostBody;
    }
}
