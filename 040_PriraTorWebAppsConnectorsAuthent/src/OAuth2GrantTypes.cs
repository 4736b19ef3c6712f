namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// An enumeration of OAuth2 Grant Types.
/// </summary>
public enum OAuth2GrantTypes
{
    /// <summary>
    /// Zero makes this the default value; keep the explicit numbers unchanged.
    /// </summary>
    AuthorizationCode = 0,
    ClientCredentials = 1,
    Implicit = 2,
    PasswordCredentials = 3,
    TokenExchange = 4,
}
