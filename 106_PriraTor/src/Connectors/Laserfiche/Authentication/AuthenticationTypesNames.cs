/*
 * Converts the accepted authentication type names into AuthenticationTypes values; the same string
 * constants serve as the switch labels and are gathered in All as the full list of names.
 */
using System;
using PriraTor.Connectors.Laserfiche.Library;

namespace PriraTor.Connectors.Laserfiche.Authentication
{
    internal static class AuthenticationTypeNameParser
    {
        public static AuthenticationTypes Parse(string input)
        {
            // Matching is exact and case-sensitive, so "windows", an empty string or a null input
            // reaches the default branch and throws.
            switch (input)
            {
                case AuthenticationTypeNames.Laserfiche:
                    return AuthenticationTypes.Laserfiche;
                case AuthenticationTypeNames.SecureTokenService:
                    return AuthenticationTypes.SecureTokenService;
                case AuthenticationTypeNames.Windows:
                    return AuthenticationTypes.Windows;
                default:
                    throw new NotSupportedException($"Authentication type '{input}' is not supported");
            }
        }
    }

    internal static class AuthenticationTypeNames
    {
        public const string Laserfiche = "Laserfiche";
        public const string Windows = "Windows";
        /// <summary>
        /// The secure token service option uses this text rather than its enum member name.
        /// </summary>
        public const string SecureTokenService = "LFDSSTS";

        public static string[] All = { Laserfiche, Windows, SecureTokenService };
    }
}
