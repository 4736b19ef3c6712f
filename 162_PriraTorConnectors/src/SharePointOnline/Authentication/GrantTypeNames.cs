/*
 * Maps the display names of the two supported OAuth grant types to their OAuth2GrantTypes values.
 */
using System;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.SharePointOnline.Authentication
{
    internal static class GrantTypeNames
    {
        public const string AuthorizationCode = "Authorization Code";

        public const string ClientCredentials = "Client Credentials";

        public static OAuth2GrantTypes Parse(string input)
        {
            // Matching is exact and case-sensitive, so "client credentials" or null throws
            // ArgumentException.
            return input switch
            {
                AuthorizationCode => OAuth2GrantTypes.AuthorizationCode,
                ClientCredentials => OAuth2GrantTypes.ClientCredentials,
                _ => throw new ArgumentException($"Unexpected grant type: '{input}'"),
            };
        }

        /// <summary>
        /// Builds a fresh array on each access, so a caller that changes it affects no other
        /// caller.
        /// </summary>
        public static string[] All => new[] { AuthorizationCode, ClientCredentials };
    }
}
