namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// An enumeration of the currently supported OAuth2 client authentication methods.
/// </summary>
public enum ClientAuthenticationMethods
{
    /// <summary>
    /// Zero, so an unassigned value means no client authentication; keep these numbers fixed.
    /// </summary>
    None = 0,
    ClientSecretBasic = 1,
    ClientSecretPost = 2,
    PrivateKeyJwt = 3,
}
