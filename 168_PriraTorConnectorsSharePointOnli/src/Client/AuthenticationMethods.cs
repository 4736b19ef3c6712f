namespace PriraTor.Connectors.SharePointOnline.Client
{
    /// <summary>
    /// Selects how the client signs in to the site.
    /// </summary>
    public enum AuthenticationMethods
    {
        SharePointOnlineCredentials,
        SharePointOnlineCredentialsLegacy,
        OAuth
    }
}
