/*
 * Immutable client identity, redirect URI and requested scopes, as read by GetAdminConsentUrl.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.SharePointOnline.Authentication
{
    internal record OAuthClient
    {
        public string ClientId { get; init; }

        public string ClientSecret { get; init; }

        public string RedirectUri { get; init; }

        public IList<string> Scope { get; init; }
    }
}
