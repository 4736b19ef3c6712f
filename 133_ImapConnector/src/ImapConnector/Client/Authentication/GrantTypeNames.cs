using System;
using PriraTor.Integrations.Authentication.OAuth2;

namespace ImapConnector.Client.Authentication
{
    // Note that all these names must be unique, and not clash with any other name
    public static class GrantTypeNames
    {
        /// <summary>
        /// These strings are shown to the user and matched exactly by Parse, so renaming one
        /// changes what saved settings it accepts.
        /// </summary>
        public const string AUTHORIZATION_CODE = "Authorization Code";
        public const string CLIENT_CREDENTIALS = "Client Credentials";
        public const string IMPLICIT = "Implicit";

        /// <summary>
        /// Returns a new array on each call, so a caller that changes it does not affect later
        /// callers.
        /// </summary>
        public static string[] ALL => new string[] { AUTHORIZATION_CODE, CLIENT_CREDENTIALS, IMPLICIT };

        /// <summary>
        /// Parse a grant type display name.
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public static OAuth2GrantTypes Parse(string input)
        {
            // Matching is exact and case-sensitive; null, empty or any other text falls to the
            // default and throws.
            switch (input)
            {
                case AUTHORIZATION_CODE: return OAuth2GrantTypes.AUTHORIZATION_CODE;
                case CLIENT_CREDENTIALS: return OAuth2GrantTypes.CLIENT_CREDENTIALS;
                case IMPLICIT: return OAuth2GrantTypes.IMPLICIT;
                default:
                    throw new ArgumentException($"Unexpected grant type: '{input}'");
            }
        }
    }
}
