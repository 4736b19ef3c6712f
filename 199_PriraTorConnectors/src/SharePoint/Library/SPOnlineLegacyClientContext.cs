/*
 * Adds SharePoint Online cookie authentication to a client context. Before each web request it
 * resolves a claims helper from a static cache keyed by site, user name and password. It then
 * copies the helper's cookies for the site into the request's Cookie header and lets the base
 * class continue. A helper is created once per distinct key and reused by every later context with
 * the same key.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.Client;

namespace PriraTor.Connectors.SharePoint.Library
{
    internal class SPOnlineLegacyClientContext : DefaultClientContext
    {
        /// <summary>
        /// Shared across all instances and threads; a Dictionary is not thread-safe, so the
        /// check-then-add below is done while holding a lock on it.
        /// </summary>
        private static Dictionary<string, MsOnlineClaimsHelper> Cache { get; }

        public string UserName { get; }

        public string Password { get; }

        public MsOnlineClaimsHelper ClaimsHelper { get; private set; }

        static SPOnlineLegacyClientContext()
        {
            Cache = new Dictionary<string, MsOnlineClaimsHelper>();
        }

        public SPOnlineLegacyClientContext(Uri web_uri, string username, string password,ILogger logger)
            : base(web_uri, logger)
        {
            UserName = username;
            Password = password;
        }

        protected override void OnExecutingWebRequest(WebRequestEventArgs args)
        {
            // ClaimsHelper is resolved only on this instance's first request; later requests reuse
            // it without taking the lock.
            if (ClaimsHelper == null)
            {
                var cache_key = GenerateCacheKey(Url, UserName, Password);
                lock (Cache)
                {
                    if (Cache.ContainsKey(cache_key))
                    {
                        ClaimsHelper = Cache[cache_key];
                    }
                    else
                    {
                        _logger.LogInformation("Initialising MsOnlineClaimsHelper. Username=" + UserName);
                        ClaimsHelper = new MsOnlineClaimsHelper(new Uri(this.Url), this.UserName, this.Password, true);
                        Cache.Add(cache_key, ClaimsHelper);
                    }
                }
            }

            _logger.LogDebug("Attempting to obtain authentication cookies");

            var container = ClaimsHelper.GetCookieContainer();
            // Replaces any Cookie header already on the request with the cookies the container
            // holds for the site URL.
            args.WebRequestExecutor.RequestHeaders[HttpRequestHeader.Cookie] = container.GetCookieHeader(new Uri(Url));
            base.OnExecutingWebRequest(args);
        }

        private static string GenerateCacheKey(string site_url, string username, string password)
        {
            // The trailing slash is dropped and the URL and user name are lower-cased, so URLs
            // with or without a slash and user names that differ only in case share one entry. The
            // password keeps its case.
            return site_url.TrimEnd('/').ToLowerInvariant() + ":" + username.ToLowerInvariant() + ":" + password;
        }
    }
}
