/*
 * Enumerates how a SharePoint connection authenticates. The members after ClaimsBased are aliases
 * that reuse existing values rather than adding new ones.
 */
namespace PriraTor.Connectors.SharePoint.Library
{
    public enum AuthenticationMethods
    {
        Default,
        SharePointOnlineCredentials,
        SharePointOnlineCredentialsLegacy,
        OAuthAuthorizationCode,
        ClaimsBased,
        // Names the connector (101) uses for the methods above.
        OAuth = OAuthAuthorizationCode,
        SharePointOnlineAuthenticated = SharePointOnlineCredentials,
        SharePointOnlineAuthenticatedLegacy = SharePointOnlineCredentialsLegacy,
        /// <summary>
        /// CloudLegacyADAL, SharePointOnlineAuthenticated and SharePointOnlineCredentials share one
        /// value, so a switch can hold only one case for them.
        /// </summary>
        CloudLegacyADAL = SharePointOnlineCredentials,
        CloudLegacy = SharePointOnlineCredentialsLegacy,
    }

}
