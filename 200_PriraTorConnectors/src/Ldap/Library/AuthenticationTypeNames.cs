/*
 * Maps the two authentication type names offered as choices onto the DirectoryServices
 * AuthenticationTypes values used when binding to the directory.
 */
using System.DirectoryServices;

namespace PriraTor.Connectors.Ldap.Library
{
    internal static class AuthenticationTypeNames
    {
        public const string None = "None";
        public const string Secure = "Secure";

        public static IEnumerable<string> GetNames()
        {
            return new string[] { None, Secure };
        }

        public static AuthenticationTypes ToAuthenticationType(string input_value)
        {
            // Matching is exact and case-sensitive, so any other name, including null, throws.
            switch (input_value)
            {
                case None:
                    return AuthenticationTypes.None;

                case Secure:
                    return AuthenticationTypes.Secure;

                default:
                    throw new Exception($"Authentication type name '{input_value}' is not supported");
            }
        }
    }
}
