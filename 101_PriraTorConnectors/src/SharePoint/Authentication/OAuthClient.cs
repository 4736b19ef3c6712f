/*
 * Init-only settings for an OAuth client: the id, secret, redirect URI and requested scopes.
 */
namespace PriraTor.Connectors.SharePoint.Authentication
{
    internal record OAuthClient
    {
        public string ClientId { get; init; }
        public string ClientSecret { get; init; }
        public string RedirectUri { get; init; }
        public IList<string> Scope { get; init; }
    }
}
