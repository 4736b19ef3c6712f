namespace PriraTor.RestSync.Domain.Enums;

/// <summary>
/// Used for <see cref="AuthenticationTypes.OAuth20"/>
/// </summary>
public enum OAuthGrantTypes
{
    /// <summary>
    /// Must be used by Azure AD client applications.
    /// </summary>
    AuthorizationCode = 0,
    /// <summary>
    /// ClientCredentials has the value 1.
    /// </summary>
    ClientCredentials
}
