/*
 * Holds the API base address and the OAuth options that a client is configured with.
 */
using System;

namespace PriraTor.Connectors.AuthorityAltitude.Authentication
{
    public class ClientConfiguration
    {
        public Uri ApiBaseUrl { get; set; }

        public OAuthAuthenticationOptions AuthenticationOptions { get; set; }
    }
}
