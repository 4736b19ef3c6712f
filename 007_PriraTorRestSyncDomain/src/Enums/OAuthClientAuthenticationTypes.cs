namespace PriraTor.RestSync.Domain.Enums;

/// <summary>
/// Specifies how a client application will authenticate when the client application requests an access token.
/// </summary>
public enum OAuthClientAuthenticationTypes
{
    /// <summary>
    /// See <see href="https://datatracker.ietf.org/doc/html/rfc6750"/>
    /// </summary>
    BasicAuthorizationHeader,

    /// <summary>
    /// The application is registered with an SSO provider; such as Azure AD.
    /// </summary>
    ClientCredentialsInRequestBody,
}
