namespace PriraTor.Integrations.Authentication.OAuth2;

/// <summary>
/// Describes one OAuth2 flow: how to get the authorisation URI, how to acquire a token and whether
/// refresh is supported.
/// </summary>
public interface IOAuth2AuthorisationFlow
{
    // Will be true for things like: Authorization Code Flow, but false for Client Credentials flow
    bool RequiresUserInteraction { get; }
    
    Uri GetAuthorizationUri(string redirect_uri, string state);

    // OAuth2CallbackParameterSource for Auth2 Authorization code is QueryString
    OAuth2CallbackParameterSource CallbackParameterSource { get; } 

    Task<TokenResult> AcquireTokenAsync(AcquireTokenContext context, CancellationToken cancellation_token);

    bool SupportsRefresh { get; }

    /// <summary>
    /// Callers should check SupportsRefresh before calling this.
    /// </summary>
    Task<TokenResult> RefreshTokenAsync(OAuthToken token, CancellationToken cancellation_token);
}

/// <summary>
/// Tells where the flow's callback puts its parameters, either the query string or the URI
/// fragment.
/// </summary>
public enum OAuth2CallbackParameterSource
{
    QueryString,
    Fragment
}
