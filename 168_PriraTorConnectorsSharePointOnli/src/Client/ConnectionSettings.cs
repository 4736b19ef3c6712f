/*
 * Mutable options read by the factory and the manager; validation may rewrite SiteUrl, and
 * OAuthOptions holds the OAuth values.
 */
namespace PriraTor.Connectors.SharePointOnline.Client;

public class ConnectionSettings
{
    public string SiteUrl { get; set; }

    public string TenantId { get; set; }

    public string Username { get; set; }

    public string Password { get; set; }

    public AuthenticationMethods AuthenticationMethod { get; set; }

    public OAuthConnectionSettings OAuthOptions { get; set; }
}
