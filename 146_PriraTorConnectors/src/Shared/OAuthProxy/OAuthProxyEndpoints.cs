namespace PriraTor.Connectors.Shared.OAuthProxy;

/// <summary>
/// Urls that correspond to instances of the OAuthProxy service.
/// </summary>
internal static class OAuthProxyEndpoints
{
    /// <summary>
    /// Authorisation endpoint uri used in oauth sign in flow.
    /// </summary>
    public static readonly Uri AuthoriseUri = new("https://oauth.services.example/v1/authorise");

    /// <summary>
    /// Client callback uri used in sign in flow.
    /// </summary>
    public static readonly Uri CallbackUri = new("https://oauth.services.example/v1/oauth-callback");
}
