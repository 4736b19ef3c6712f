using AuthIn = PriraTor.WebApps.Integrations.Authentication;
using AuthOut = PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.WebApps.Connectors;

internal static class ClientAuthorisationMapper
{
    /// <summary>
    /// A missing OAuth section maps to null rather than an empty object.
    /// </summary>
    public static AuthOut.ClientAuthorisation Map(AuthIn.ClientAuthorisation input)
    {
        return new AuthOut.ClientAuthorisation()
        {
            Type = Map(input.Type),
            OAuth = input.OAuth is null ? null : Map(input.OAuth)
        };
    }

    /// <summary>
    /// None (no interactive sign-in, as a default authorisation has), OAuth and OAuth2 have a
    /// counterpart; any other value, including an undefined enum value, throws ArgumentException
    /// instead of being passed through.
    /// </summary>
    private static AuthOut.InteractiveAuthorisationTypes Map(AuthIn.InteractiveAuthenticationTypes input)
    {
        return input switch
        {
            AuthIn.InteractiveAuthenticationTypes.None => AuthOut.InteractiveAuthorisationTypes.None,
            AuthIn.InteractiveAuthenticationTypes.OAuth => AuthOut.InteractiveAuthorisationTypes.OAuth,
            AuthIn.InteractiveAuthenticationTypes.OAuth2 => AuthOut.InteractiveAuthorisationTypes.OAuth2,
            _ => throw new ArgumentException(
                $"Interactive authorisation type '{input}' is not supported", nameof(input))
        };
    }

    private static AuthOut.OAuth2.OAuth2ClientAuthorisation Map(AuthIn.OAuth.OAuth2ClientAuthorisation input)
        => new AuthOut.OAuth2.OAuth2ClientAuthorisation()
        {
            AccessToken = input.AccessToken,
            ExpiresAt = input.ExpiresAt,
            AdditionalProperties = input.AdditionalProperties?.ToDictionary()
        };
}
