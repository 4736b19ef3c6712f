namespace PriraTor.Integrations.Authentication.OAuth2;
/// <summary>
/// OAuth2 Client Grant Types
/// </summary>
public enum OAuth2GrantTypes
{
    /// <summary>
    /// Implicit order gives AuthorizationCode zero, the default when unset.
    /// </summary>
    AuthorizationCode,
    ClientCredentials,
    Implicit,
    PasswordCredentials,
    TokenExchange,
}
