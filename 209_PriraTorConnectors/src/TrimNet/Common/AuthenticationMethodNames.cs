/*
 * Maps the fixed display names of the supported authentication methods to AuthenticationMethods
 * values, and exposes the same names as one array for callers that need the full set.
 */
using PriraTor.Connectors.TrimNet.NetClient;

namespace PriraTor.Connectors.TrimNet.Common
{
    internal static class AuthenticationMethodNames
    {
        public const string ADFS = "ADFS";
        public const string EXPLICIT_WINDOWS = "Explicit Windows Authentication";
        public const string GOOGLE_APPS = "Google Apps";
        public const string INTEGRATED_WINDOWS = "Integrated Windows Authentication";
        public const string OPENID_CONNECT = "OpenID Connect";

        /// <summary>
        /// A new array is built on every read, so a caller can change the returned array without
        /// affecting later reads.
        /// </summary>
        public static string[] All => new[] {
            ADFS,
            EXPLICIT_WINDOWS,
            GOOGLE_APPS,
            INTEGRATED_WINDOWS,
            OPENID_CONNECT,
        };

        public static AuthenticationMethods Map(string name)
        {
            // Matching is exact and case-sensitive. Any other string, including null, matches no
            // arm, and the switch expression throws SwitchExpressionException.
            return name switch
            {
                ADFS => AuthenticationMethods.Adfs,
                EXPLICIT_WINDOWS => AuthenticationMethods.ExplicitWindows,
                GOOGLE_APPS => AuthenticationMethods.GoogleApps,
                INTEGRATED_WINDOWS => AuthenticationMethods.IntegratedWindows,
                OPENID_CONNECT => AuthenticationMethods.OpenIdConnect
            };
        }
    }
}
