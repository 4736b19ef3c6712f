/*
 * Translates the display names of OAuth 2 grant types into OAuth2GrantTypes values. Parse tests
 * the input against each of the four constants with exact, case-sensitive equality, and All lists
 * those same names in the order Parse checks them.
 */
using PriraTor.Integrations.Authentication.OAuth2;
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication
{
    public static class GrantTypeNames
    {
        public const string AuthorizationCode = "Authorization Code";
        public const string ClientCredentials = "Client Credentials";
        public const string PasswordCredentials = "Password Credentials";
        public const string TokenExchange = "Token Exchange";

        public static OAuth2GrantTypes Parse(string input)
        {
            if (input == AuthorizationCode)
            {
                return OAuth2GrantTypes.AuthorizationCode;
            }

            if (input == ClientCredentials)
            {
                return OAuth2GrantTypes.ClientCredentials;
            }

            if (input == PasswordCredentials)
            {
                return OAuth2GrantTypes.PasswordCredentials;
            }

            if (input == TokenExchange)
            {
                return OAuth2GrantTypes.TokenExchange;
            }

            // Null, empty or unlisted input, for example "client credentials" in lower case,
            // throws an ArgumentException with the input quoted.
            throw new ArgumentException($"Unexpected grant type: '{input}'");
        }

        /// <summary>
        /// Returns a fresh array on every read, so changes made by a caller are not seen by later
        /// reads.
        /// </summary>
        public static string[] All => new[] { AuthorizationCode, ClientCredentials, PasswordCredentials, TokenExchange };
    }
}
