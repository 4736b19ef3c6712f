/*
 * Immutable settings for obtaining OAuth2 tokens: grant type, endpoints, client and user
 * credentials, redirect URI, scopes, and whether certificate errors are ignored.
 * OAuthAuthenticationOptionsMapper copies them into the integration library's options.
 */
using System;
using System.Collections.Generic;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.AuthorityAltitude.Authentication
{
    public record OAuthAuthenticationOptions
    {
        public OAuth2GrantTypes GrantType { get; init; }

        public Uri AuthorisationEndpoint { get; init; }

        public Uri TokenEndpoint { get; init; }

        public bool IgnoreSslCertificateErrors { get; init; }

        public string ClientId { get; init; }

        public string ClientSecret { get; init; }

        public string Username { get; init; }

        public string Password { get; init; }

        public string RedirectUri { get; init; }

        /// <summary>
        /// May be null; the mapper then passes a null scope.
        /// </summary>
        public IReadOnlyList<string> OAuthScopes { get; init; }
    }
}
