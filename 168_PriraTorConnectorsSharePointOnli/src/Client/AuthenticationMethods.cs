namespace PriraTor.Connectors.SharePointOnline.Client
{
    /// <summary>
    /// Selects how the client signs in to the site.
    /// </summary>
    public enum AuthenticationMethods
    {
        SharePointOnlineCredentials,
        SharePointOnlineCredentialsLegacy,
        OAuth,

        // The names the connector's service generation gives the two credential methods.
        SharePointOnline = SharePointOnlineCredentials,
        SharePointOnlineLegacy = SharePointOnlineCredentialsLegacy
    }
}
