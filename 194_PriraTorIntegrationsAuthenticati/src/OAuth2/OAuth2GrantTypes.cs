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
    // Names the IMAP connector (133) uses.
    AUTHORIZATION_CODE = AuthorizationCode,
    CLIENT_CREDENTIALS = ClientCredentials,
    IMPLICIT = Implicit,
    ImplicitGrant = Implicit,
    // The FentaRen Altus ECM connector (145): the resource owner password grant.
    Password = PasswordCredentials,
    // The Dropbox connector (211) spells it the British way.
    AuthorisationCode = AuthorizationCode,
    // The Ixlevan Authority connectors (247, 202): the authorization code grant with PKCE, and the resource owner password grant.
    AuthorizationCodePkce = 5,
    ResourceOwnerPasswordCredentials = PasswordCredentials,
    // The OneDrive connector (137).
    ClientCredential = ClientCredentials,
    // The Financial Edge NXT connector (174).
    Authorization_Code = AuthorizationCode,
    // The VelviNix ECM connector (184): a new grant: the authorisation the client side already obtained, handed to the service.
    ClientAuthorisation = 6,
    // The QuabeVex Content Manager connector (221): a new grant, the device authorisation grant (no flow of 194 runs it).
    DeviceCode = 7,
}
