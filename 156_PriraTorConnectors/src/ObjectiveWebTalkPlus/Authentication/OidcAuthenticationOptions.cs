/*
 * Carries the OpenID Connect settings as a record with init-only properties: grant type,
 * endpoints, certificate handling, client and user credentials, subject and redirect URI. Values
 * are fixed after construction, and two instances are equal when every property matches.
 */
using PriraTor.Integrations.Authentication.OAuth2;
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication
{
    public record OidcAuthenticationOptions : IAuthenticationOptions
    {
        public OAuth2GrantTypes GrantType { get; init; }
        public Uri AuthorisationEndpoint { get; init; }
        public Uri TokenEndpoint { get; init; }
        public bool IgnoreSslCertificateErrors { get; init; }
        public string ClientId { get; init; }
        public string ClientSecret { get; init; }
        public string Username { get; init; }
        public string Password { get; init; }
        public string Subject { get; init; }
        public string RedirectUri { get; init; }
    }
}
