/*
 * Derives OAuth scopes for a SharePoint site from the site URL. Only the scheme and host are kept
 * as the resource identifier, and either the .default scope or a fixed list of delegated
 * permissions is appended.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.SharePointOnline.Authentication
{
    public class AzureAppRegistration
    {
        public const string CLIENT_ID = "YOUR_CLIENT_ID";
        public const string CLIENT_SECRET = "YOUR_CLIENT_SECRET";
        public const string DESKTOP_REDIRECT_URL = "http://localhost:5000/";

        private static string GetApplicationIdFromUrl(string url)
        {
            var uri = new Uri(url);
            return uri.Scheme + Uri.SchemeDelimiter + uri.Host;
        }

        private static string GetApplicationDefaultScopeFromUrl(string url)
        {
            return GetApplicationIdFromUrl(url) + "/.default";
        }

        public static IList<string> GetApplicationScopes(string site_url)
        {
            return new[] { @$"{GetApplicationDefaultScopeFromUrl(site_url)}" };
        }
        /// <summary>
        /// Delegated scopes place the OpenID Connect values openid, offline_access and profile
        /// ahead of the site permissions; offline_access lets a refresh token be issued.
        /// </summary>
        public static IList<string> GetDelegatedScopes(string site_url)
        {
            var application_id = GetApplicationIdFromUrl(site_url);
            return new[]
            {
                "openid", "offline_access", "profile",
                application_id + "/AllSites.Read",
                application_id + "/AllSites.Write",
                application_id + "/MyFiles.Read",
                application_id + "/MyFiles.Write",
                application_id + "/Sites.Search.All",
                application_id + "/TermStore.Read.All",
                application_id + "/User.Read.All"
            };
        }
    }
}
