using PriraTor.Connectors.SharePoint.Library;

namespace PriraTor.Connectors.SharePoint.Authentication
{
    public class AzureAppRegistration
    {
        public const string CLIENT_ID = "<client-id>";
        public const string CLIENT_SECRET = "<client-secret>";
        public const string DESKTOP_REDIRECT_URL = "http://localhost:5000/";

        /// <summary>
        /// This is built once from the constants at type load, so changing the constants needs a
        /// rebuild rather than a runtime setting.
        /// </summary>
        public static readonly OAuthConnectionSettings OAuthConnectionSettings = new OAuthConnectionSettings
        {
            ClientId = CLIENT_ID,
            ClientSecret = CLIENT_SECRET,
        };

        private static string GetApplicationIdFromUrl(string url)
        {
            var uri = new Uri(url);
            return $"{uri.Scheme}{Uri.SchemeDelimiter}{uri.Host}";
        }

        /// <summary>
        /// Appending "/.default" asks for every permission already granted to the app on that
        /// resource, rather than naming them one by one.
        /// </summary>
        private static string GetApplicationDefaultScopeFromUrl(string url)
        {
            return $"{GetApplicationIdFromUrl(url)}/.default";
        }

        /// <summary>
        /// This endpoint is used for accessing app-only.
        /// </summary>
        public static IList<string> GetApplicationScopes(string site_url)
        {
            return new[]
            {
                "openid", // Required for OIDC code flow.
                "offline_access", // Enable refresh tokens.
                GetApplicationDefaultScopeFromUrl(site_url)
            };
        }

        /// <summary>
        /// Delegated Permissions (scope) needed to act on behalf of the Connector User.
        /// </summary>
        /// <remarks>
        /// Please refer to
        /// https://learn.microsoft.com/en-gb/sharepoint/dev/sp-add-ins/add-in-permissions-in-sharepoint
        /// for more information.
        /// </remarks>
        public static IList<string> GetDelegatedScopes(string site_url)
        {
            // Each delegated scope is prefixed with the site origin, so a change of host changes
            // every resource scope in the list.
            var application_id = GetApplicationIdFromUrl(site_url);

            return new[]
            {
                "openid", // Required for OIDC code flow.
                "offline_access", // Enable refresh tokens.
                "profile", // Profile information.
                $"{application_id}/AllSites.Read",
                $"{application_id}/AllSites.Write",
                $"{application_id}/MyFiles.Read",
                $"{application_id}/MyFiles.Write",
                $"{application_id}/Sites.Search.All",
                $"{application_id}/TermStore.Read.All",
                $"{application_id}/User.Read.All"
            };
        }
    }
}
