using System;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.MyobAccountRight.Authentication
{
    /// <summary>
    /// The grant type names shown in the connection settings ("Authorization Code", "Implicit", ...) and their
    /// OAuth2GrantTypes values. Parse takes exactly the names of All.
    /// </summary>
    internal static class GrantTypeNames
    {
        public const string AuthorizationCode = "Authorization Code";

        public const string Implicit = "Implicit";

        public static OAuth2GrantTypes Parse(string input)
        {
            return input switch
            {
                AuthorizationCode => OAuth2GrantTypes.AuthorizationCode,
                Implicit => OAuth2GrantTypes.Implicit,
                _ => throw new ArgumentException($"Unexpected grant type: '{input}'"),
            };
        }

        public static string[] All => new[] { AuthorizationCode, Implicit };
    }
}
