namespace PriraTor.Connectors.SharePoint.Library
{
    /// <summary>
    /// Selects how the connector signs in to the server; each member names one sign-in scheme.
    /// </summary>
    public enum AuthenticationMethods
    {
        Default,
        SharePointOnlineCredentials,
        SharePointOnlineCredentialsLegacy,
        OAuthAuthorizationCode,
        ClaimsBased
    }

}
