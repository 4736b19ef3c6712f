namespace PriraTor.Integrations.Authentication.OAuth2;

/// <summary>
/// Client Authentication Methods
/// </summary>
public enum ClientAuthenticationMethods
{
    /// <summary>
    /// Zero is the default, so an unset method means no client authentication.
    /// </summary>
    None = 0,
    ClientSecretBasic,
    ClientSecretPost,
    PrivateKeyJwt,
}
