namespace PriraTor.WebApps.Integrations.Authentication.OAuth;

/// <summary>
/// Only GrantType and ClientId must be assigned at creation. Every member stays settable
/// afterwards.
/// </summary>
public class OAuth2AuthenticationOptions
{
    /// <summary>
    /// Gets the grant type to use for OAuth 2.0 authentication
    /// </summary>
    public required OAuth2GrantTypes GrantType { get; set; }

    /// <summary>
    /// Gets the endpoint at which authorisation requests are sent by a User Agent (the client's browser),
    /// if it differs from the external endpoint.
    /// </summary>
    /// <remarks>
    /// The Authorization Endpoint is the endpoint at which the User Agent (the client's browser) is redirected to perform authorisation.
    /// If the property is not specified in the options, the External Integration will search in the provider
    /// for this endpoint before throwing an OAuth exception.
    /// </remarks>
    public Uri? AuthorizationEndpointUri { get; set; }

    /// <summary>
    /// Gets a collection of additional query string parameters to send to the Authorization Endpoint.
    /// </summary>
    public Dictionary<string, string>? AuthorizationEndpointAdditionalParameters { get; set; }

    /// <summary>
    /// Gets the endpoint where the client exchanges their authorisation with an access token, if it differs from the external integration.
    /// </summary>
    /// <remarks>
    /// The Token Endpoint is the endpoint which returns the client's external integration token to use for API operations.
    /// If the property is not specified in the options, it will search in the provider
    /// for this endpoint before throwing an OAuth exception.
    /// </remarks>
    public Uri TokenEndpointUri { get; set; }

    /// <summary>
    /// Gets a collection of additional query string parameters to send to the Token Endpoint.
    /// </summary>
    public Dictionary<string, string> TokenEndpointAdditionalParameters { get; set; }

    /// <summary>
    /// Gets the redirect endpoint used in authorisation to gain the user's access token, if it differs from the redirect in broker.
    /// </summary>
    /// <remarks>
    /// The Redirect URI is the URI after the External Provider is completed the handshake before returning to the PriraTor Server with an auth code.
    /// If the property is not specified in the options, it will search in the provider
    /// for this endpoint before throwing an OAuth exception.
    /// </remarks>
    public Uri RedirectUri { get; set; }
    
    /// <summary>
    /// Gets the method to use when authenticating with the provider's client id/key and client secret.
    /// </summary>
    public ClientAuthenticationMethods ClientAuthenticationMethod { get; set; }

    /// <summary>
    /// Gets the client id assigned by the integration.
    /// </summary>
    public required string ClientId { get; set; }

    /// <summary>
    /// Gets the client secret assigned by the provider.
    /// </summary>
    public string? ClientSecret { get; set; }
    
    /// <summary>
    /// Gets a collection of scopes to request during the HandleChallengeAsync operation.
    /// </summary>
    public IList<string> Scope { get; set; }

    /// <summary>
    /// Gets or sets a boolean indicating whether to ignore any SSL certificate errors when communicating with the External Integration.
    /// </summary>
    /// <remarks>
    /// Warning: Depending on the External Provider, this value should not be changed from FALSE.
    /// </remarks>
    public bool IgnoreSslCertificateErrors { get; set; }

    /// <summary>
    /// Gets or sets a redirect endpoint used when requesting the access token, if it differs from the authorization request.
    /// </summary>
    /// <remarks>
    /// The access token request RedirectUri is the URI after the External Provider is completed the handshake before returning to the PriraTor Server with an auth code.
    /// If the property is not specified in the options, it will search in the provider
    /// for this endpoint before throwing an OAuth exception.
    /// Most External Integration providers will not require separate RedirectUri's for the two steps. If there are no issues with the integration, this parameter can safely be null
    /// and remain as null during default options creation.
    /// </remarks>
    public Uri AccessTokenRequestRedirectUri { get; set; }
}
