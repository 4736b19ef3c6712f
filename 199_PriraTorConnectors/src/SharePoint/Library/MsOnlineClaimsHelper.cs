using System;
using System.Net;
using System.Net.Http;
using Microsoft.IdentityModel.Protocols.WsTrust;
using PriraTor.Connectors.SharePoint2016.Library.SPOnline;

namespace PriraTor.Connectors.SharePoint.Library
{
    /// <summary>
    /// Signs a user into SharePoint Online with a user name and password (the legacy claims sign-in): asks the
    /// Microsoft Online security token service for a token issued for the site (WS-Trust Feb 2005), posts it to
    /// the site's sign-in page and keeps the authentication cookies it answers until they expire.
    /// (Written for the build: SPOnlineLegacyClientContext uses it and no part held it.)
    /// </summary>
    internal sealed class MsOnlineClaimsHelper
    {
        private const string SECURE_TOKEN_SERVICE_URL = "https://login.microsoftonline.com/extSTS.srf";
        private const string SIGN_IN_PATH = "/_forms/default.aspx?wa=wsignin1.0";

        private readonly Uri _host;
        private readonly string _username;
        private readonly string _password;
        private readonly bool _useRtfa;
        private readonly object _lock = new object();
        private CookieContainer? _cookies;
        private DateTime _expires = DateTime.MinValue;

        public MsOnlineClaimsHelper(Uri host, string username, string password, bool use_rtfa)
        {
            _host = host;
            _username = username;
            _password = password;
            _useRtfa = use_rtfa;
        }

        /// <summary>The FedAuth (and rtFa) cookies for the site, signing in again once they have expired.</summary>
        public CookieContainer GetCookieContainer()
        {
            lock (_lock)
            {
                if (_cookies == null || DateTime.UtcNow >= _expires)
                {
                    SignIn();
                }

                return _cookies!;
            }
        }

        private void SignIn()
        {
            var token = RequestToken();
            var site_root = new Uri(_host.GetLeftPart(UriPartial.Authority));

            var cookies = new CookieContainer();
            using var handler = new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false };
            using var http = new HttpClient(handler);
            using var content = new ByteArrayContent(token.Token);
            using var response = http.PostAsync(new Uri(site_root, SIGN_IN_PATH), content).GetAwaiter().GetResult();

            var site_cookies = cookies.GetCookies(site_root);
            if (site_cookies["FedAuth"] == null || (_useRtfa && site_cookies["rtFa"] == null))
            {
                throw new InvalidOperationException($"SharePoint Online sign-in failed for '{_username}': the site answered no authentication cookies ({(int)response.StatusCode}).");
            }

            _cookies = cookies;
            _expires = token.Expires.ToUniversalTime();
        }

        private SecureTokenResult RequestToken()
        {
            using var factory = new WsTrustFeb2005ChannelFactory(SECURE_TOKEN_SERVICE_URL, _username, _password);
            using var channel = factory.CreateChannel();
            var request = new WsTrustRequest(WsTrustActions.TrustFeb2005.Issue)
            {
                AppliesTo = new AppliesTo(new EndpointReference(new Uri(_host.GetLeftPart(UriPartial.Authority)).AbsoluteUri)),
                KeyType = WsTrustKeyTypes.TrustFeb2005.Bearer,
            };
            return channel.Issue(request);
        }
    }
}
