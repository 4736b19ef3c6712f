/*
 * Fixed proxy addresses that MapToProxyService substitutes for the authorisation endpoint and for
 * the token-request redirect.
 */
using System;

namespace PriraTor.WebApps.Connectors.OAuthProxy
{
    internal static class OAuthProxyEndpoints
    {
        public static readonly Uri AuthoriseUri = new Uri("https://oauth.services.example/v1/authorise");
        public static readonly Uri CallbackUri = new Uri("https://oauth.services.example/v1/oauth-callback");
    }
}
