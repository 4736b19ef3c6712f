namespace PriraTor.WebApps.Integrations.Authentication.OAuth;

/// <summary>
/// Represents the Grant Type used to obtain the request token.
/// <para />
/// Authorization Standards are talked about in a lot of depth here: https://auth0.com/blog/which-oauth-2-0-flow-should-i-use/
/// </summary>
/// <remarks>
/// Only Authorization Code is implemented explicitly in the OAuth 2.0 authentication handler right now, and
/// there are explicit endpoint assumptions that will have to be remedied for other Grant Types.
/// </remarks>
public enum OAuth2GrantTypes
{
    /// <summary>
    /// The Authorization Code flow is used by the Beltafen Client interactively with a web hosted application.
    /// The performer of this flow will be sent through the authorization endpoint to their OAuth provider
    /// to sign in. When a successful response is encountered at the authorization endpoint, a code is provided
    /// to the performer, who then passes the code and their OAuth endpoint to the Beltafen server to validate.
    /// The result of this validation is the gaining of an access token which Beltafen persists for later calls
    /// with that OAuth external integration.
    /// </summary>
    AuthorizationCode,
    /// <summary>
    /// The Client Credentials flow is used by background services or applications not used by an end user.
    /// The client will have to know their client ID and any external integration's client secret.
    /// This grant is not supported in Beltafen.
    /// </summary>
    ClientCredentials,
    /// <summary>
    /// Deprecated. The Implicit flow was used by pure javascript applications to avoid an extra round of requests in the frontend authorization server.
    /// Instead, the token is returned with the initial authorization grant in the frontend.
    /// This is not supported in Beltafen.
    /// </summary>
    Implicit,
    /// <summary>
    /// Deprecated. The Resource Owner Password flow is the predecessor to the PKCE flow in the frontend.
    /// The authorization, while tough to do in the frontend, gave applications access to authorization independent from the server.
    /// This is not supported in Beltafen.
    /// </summary>
    PasswordCredentials,
    /// <summary>
    /// Token Exchange is a flow for cross-domain requests inside an organisation. The goal is for an application
    /// to expand its scope because the application's access token is accepted on a different external integration.
    /// This grant will not typically be encountered in Beltafen connector implementation.
    /// </summary>
    TokenExchange,
    /// <summary>
    /// A new access token for a refresh token (038's connectors).
    /// </summary>
    RefreshToken,
    // The spelling 038's connectors use.
    AuthorisationCode = AuthorizationCode,
}
