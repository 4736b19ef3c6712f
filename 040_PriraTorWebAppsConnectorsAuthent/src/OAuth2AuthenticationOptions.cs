using System.Security.Cryptography.X509Certificates;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// Options class for configuring OAuth2 authentication.
/// </summary>
public class OAuth2AuthenticationOptions
{
    /// <summary>
    /// The OAuth2 grant type that will be requested, e.g. Client Credentials.
    /// </summary>
    public required OAuth2GrantTypes GrantType { get; set; }

    /// <summary>
    /// A URI where the authentication server provides an OAuth2 token endpoint.
    /// </summary>
    public required Uri TokenEndpointUri { get; init; }

    /// <summary>
    /// Any additional parameters that will be sent to the token endpoint.
    /// </summary>
    public Dictionary<string, string>? TokenEndpointAdditionalParameters { get; set; }

    /// <summary>
    /// A factory capable of creating a token endpoint authorisation appender using the provided options.
    /// </summary>
    /// <remarks>If unspecified, the <see cref="ClientAuthenticationMethod" /> is used to select a supported factory.</remarks>
    public ITokenEndpointAuthorisationAppenderFactory? TokenEndpointAuthorisationAppenderFactory { get; set; }

    /// <summary>
    /// A flag which will determine whether SSL errors are ignored for the internal HTTP client.
    /// </summary>
    public bool IgnoreSslCertificateErrors { get; set; }

    #region Client Authentication

    /// <summary>
    /// The OAuth2 client authentication method that will be used, e.g. client secret.
    /// </summary>
    public required ClientAuthenticationMethods ClientAuthenticationMethod { get; set; }

    /// <summary>
    /// The OAuth2 client identifier.
    /// </summary>
    public required string ClientId { get; init; }

    /// <summary>
    /// The OAuth2 client secret.
    /// </summary>
    public string? ClientSecret { get; init; }

    /// <summary>
    /// The OAuth2 client certificate for mutual TLS.
    /// </summary>
    public X509Certificate2? Certificate { get; init; }

    #endregion

    #region Password Credentials Grant

    /// <summary>
    /// When using the <see cref="OAuth2GrantTypes.PasswordCredentials"/> grant type, the username part of the Resource Owner Password Credentials.
    /// </summary>
    public string? Username { get; set; }
    
    /// <summary>
    /// When using the <see cref="OAuth2GrantTypes.PasswordCredentials"/> grant type, the password part of the Resource Owner Password Credentials.
    /// </summary>
    public string? Password { get; set; }

    #endregion

    /// <summary>
    /// One or more scopes, resources, or other service-specific descriptors that will be sent as part of the token request.
    /// </summary>
    public IList<string>? Scope { get; set; }

    /// <summary>
    /// A flag which if set to true will allow the handler to reuse previously acquired refresh tokens if they are able to obtain a token.
    /// </summary>
    public bool ReuseRefreshTokens { get; set; }
    
    /// <summary>
    /// The subject for the token. This is typically the username.
    /// </summary>
    public string? Subject { get; set; }

    /// <summary>
    /// If used, the URI for the Access Token Request Redirect, e.g. `http://localhost:7080` where the application would expect to receive a Authorisation Code.
    /// </summary>
    public Uri? AccessTokenRequestRedirectUri { get; set; }
}
