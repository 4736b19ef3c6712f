using System.Security.Cryptography.X509Certificates;

namespace PriraTor.Integrations.Authentication.OAuth2;

/// <summary>
/// Configuration options for OAuth2 Authentication
/// </summary>
public class OAuth2AuthenticationOptions
{
    /// <summary>
    /// Client Grant Type
    /// </summary>
    public required OAuth2GrantTypes GrantType { get; set; }

    /// <summary>
    /// Authorization Endpoint URL
    /// </summary>
    public Uri AuthorizationEndpointUri { get; set; }

    /// <summary>
    /// Additional parameters that will be passed when sending a request to the authorization endpoint
    /// </summary>
    public Dictionary<string, string> AuthorizationEndpointAdditionalParameters { get; set; }

    /// <summary>
    /// Token Endpoint URL (required)
    /// </summary>
    public required Uri TokenEndpointUri { get; init; }

    /// <summary>
    /// Additional parameters that will be passed when sending a request to the token endpoint
    /// </summary>
    public Dictionary<string, string> TokenEndpointAdditionalParameters { get; set; }

    /// <summary>
    /// Callback to implement additional behaviours when sending authorisation data to the token endpoint
    /// </summary>
    public ITokenEndpointAuthorisationAppenderFactory TokenEndpointAuthorisationAppenderFactory { get; set; }

    /// <summary>
    /// Flag to disable strict SSL certificate checking.
    /// </summary>
    public bool IgnoreSslCertificateErrors { get; set; }

    /// <summary>
    /// Redirect URI for desktop applications
    /// </summary>
    public string DesktopRedirectUri { get; set; }

    /// <summary>
    /// Method for client identification and authentication.
    /// </summary>
    /// <remarks>
    /// OAuth 2.0 allows issuing access tokens to clients after authenticating
    /// the client.  However, Dynamic Registration [RFC7591] clients are not
    /// issued client passwords.  The authentication methods "none",
    /// "private_key_jwt", and "tls_client_auth" are added to support Dynamic
    /// Registration clients.
    /// (<a href="https://openid.net/specs/openid-connect-registration-1_0.html">OIDC DCR 1.0)</a>
    /// </remarks>
    public required ClientAuthenticationMethods ClientAuthenticationMethod { get; set; }

    /// <summary>
    /// The client identifier
    /// </summary>
    public required string ClientId { get; init; }

    /// <summary>
    /// The client secret (client secret is required for some grant types)
    /// </summary>
    /// <remarks>
    /// Required for private_key_jwt auth method.
    /// Not required for client_key_post or client_key_basic auth methods.
    /// </remarks>
    public string ClientSecret { get; init; }

    /// <summary>
    /// The certificate to sign the JWT.
    /// Required for private_key_jwt auth methods.
    /// </summary>
    public X509Certificate2 Certificate { get; init; }

    /// <summary>
    /// The username that will request a client token for (required for resource owner password grant type)
    /// </summary>
    public string Username { get; set; }

    /// <summary>
    /// The password for user (required for resource owner password grant type)
    /// </summary>
    public string Password { get; set; }

    /// <summary>
    /// List of permissions requested for user (optional)
    /// </summary>
    public IList<string> Scope { get; set; }

    /// <summary>
    /// Flag indicating whether to use cached refresh token when access token is expired.
    /// Grant type must also be ResourceOwnerPassword
    /// </summary>
    public bool ReuseRefreshTokens { get; set; }

    /// <summary>
    /// User or application that the token is for (Used for Token Exchange flow)
    /// </summary>
    public string Subject { get; set; }

    /// <summary>
    /// Specifies where the server should redirect the user when using Authorisation Code and Hybrid workflow
    /// by default <see cref="DesktopRedirectUri" />
    /// </summary>
    public Uri AccessTokenRequestRedirectUri { get; set; }
}
