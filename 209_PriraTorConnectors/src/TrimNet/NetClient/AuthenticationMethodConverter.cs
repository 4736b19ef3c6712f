/*
 * Maps the library's authentication method choices one to one onto the TRIM.SDK client
 * authentication mechanisms.
 */
using PriraTor.Connectors.TrimNet.Library;
using System;

namespace PriraTor.Connectors.TrimNet.NetClient
{
    internal static class AuthenticationMethodConverter
    {
        public static TRIM.SDK.ClientAuthenticationMechanism Convert(AuthenticationMethods authentication_method)
        {
            // Two cases change name: ExplicitWindows becomes Explicit and IntegratedWindows
            // becomes Integrated; the other three keep their names.
            switch (authentication_method)
            {
                case AuthenticationMethods.Adfs:
                    return TRIM.SDK.ClientAuthenticationMechanism.Adfs;

                case AuthenticationMethods.ExplicitWindows:
                    return TRIM.SDK.ClientAuthenticationMechanism.Explicit;

                case AuthenticationMethods.GoogleApps:
                    return TRIM.SDK.ClientAuthenticationMechanism.GoogleApps;

                case AuthenticationMethods.IntegratedWindows:
                    return TRIM.SDK.ClientAuthenticationMechanism.Integrated;

                case AuthenticationMethods.OpenIdConnect:
                    return TRIM.SDK.ClientAuthenticationMechanism.OpenIdConnect;

                default:
                    // Any value without a case, such as one cast from an undefined number, throws
                    // NotSupportedException rather than falling back to a default.
                    throw new NotSupportedException($"Authentication method '{authentication_method}' is not supported");
            }
        }
    }
}
