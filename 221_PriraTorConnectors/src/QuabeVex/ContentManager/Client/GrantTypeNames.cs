/*
 * Maps the two grant type display labels to OAuth2GrantTypes values and exposes both labels as an
 * array.
 */
using System;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client
{
    public static class GrantTypeNames
    {
        public const string AUTHORIZATION_CODE = "Authorization Code";
        public const string CLIENT_CREDENTIALS = "Client Credentials";

        /// <summary>
        /// A new array is built on each access, so changing the returned array does not affect
        /// later callers.
        /// </summary>
        public static string[] ALL => new string[] { AUTHORIZATION_CODE, CLIENT_CREDENTIALS };

        public static OAuth2GrantTypes ToEnum(string input)
        {
            // Matching is exact and case-sensitive, so "client credentials" or null falls through
            // to the ArgumentException.
            return input switch
            {
                AUTHORIZATION_CODE => OAuth2GrantTypes.AuthorizationCode,
                CLIENT_CREDENTIALS => OAuth2GrantTypes.ClientCredentials,
                _ => throw new ArgumentException($"Unexpected grant type: '{input}'"),
            };
        }
    }
}
