using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.SharePointOnline
{
    /// <summary>
    /// Default Azure Registration details for the platform
    /// </summary>
    public class AzureAppRegistration
    {
        /// <summary>
        /// The Clien ID of the default azure registration
        /// </summary>
        public const string ClientId = "<CLIENT_ID>";
        /// <summary>
        /// The Client Secret of the default azure registration
        /// </summary>
        public const string ClientSecret = "<CLIENT_SECRET>";

        /// <summary>
        /// Gets application ID such as https://tenant.sharepoint.com from URL such as https://tenant.sharepoint.com/sites/test
        /// </summary>
        /// <param name="url">Connection URL</param>
        /// <returns>The application ID</returns>
        private static string GetApplicationIdFromUrl(string url)
        {
            // A relative or malformed URL throws UriFormatException. Path, query and port are
            // dropped because Host excludes the port.
            var url_parsed = new Uri(url);
            return url_parsed.Scheme + Uri.SchemeDelimiter + url_parsed.Host;
        }

        /// <summary>
        /// Gets the application scope used with client credentials
        /// </summary>
        /// <param name="url">SharePoint URL</param>
        /// <returns>Microsoft application scope</returns>
        private static string GetApplicationDefaultScopeFromUrl(string url)
        {
            return GetApplicationIdFromUrl(url) + "/.default";
        }

        /// <summary>
        /// The scopes required for service principals/client credentials when connecting to SharePoint Online
        /// </summary>
        /// <param name="siteUrl">The URL of the SharePoint Online site</param>
        /// <returns>The default scope for the SharePoint site</returns>
        public static IList<string> GetApplicationScopes(string siteUrl)
        {
            // There is no signed-in user in this flow, so the list holds only the single
            // host-level .default scope.
            return [GetApplicationDefaultScopeFromUrl(siteUrl)];
        }

        /// <summary>
        /// The required scopes for delegated permissions when connecting to SharePoint Online
        /// </summary>
        /// <param name="siteUrl">SharePoint site URL</param>
        /// <returns>An implementation of the recommended minimum delegated API permissions</returns>
        public static IList<string> GetDelegatedScopes(string siteUrl)
        {
            var application_id = GetApplicationIdFromUrl(siteUrl);
            return
            [
                // Used for user information in browse/search
                "openid",
                // NOTE: Optional, used to request a refresh token which is needed for long sessions,
                // if this doesn't exist the connector will need to ask the user to authenticate after
                // the access token expires which is usually an hour. However, adding this scope will
                // mean that setup will require approval by the Azure AD Global Admin.
                "offline_access",
                "profile",
                // Using delegated permission for SharePoint
                application_id + "/AllSites.Read",
                application_id + "/AllSites.Write",
                // Permission to access the user's OneDrive documents (not used, but needs to be comsented if requested in the application i.e. here)
                application_id + "/MyFiles.Read",
                application_id + "/MyFiles.Write",
                application_id + "/Sites.Search.All",
                // Used for managed meta data (but this isn't necessarily managed meta data)
                application_id + "/TermStore.Read.All",
                application_id + "/User.Read.All",
            ];
        }
    }
}
