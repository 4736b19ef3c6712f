/*
 * Maps the display names of the four authentication types to AuthenticationTypes values. Parse
 * compares its input with each constant in turn using exact, case-sensitive string equality. All
 * returns the same four names for callers that need the full set.
 */
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication
{
    public static class AuthenticationTypeNames
    {
        public const string Basic = "Basic";
        public const string OpenIdConnect = "OpenID Connect";
        public const string Windows = "Windows";
        public const string WindowsPassThrough = "Windows (Single Sign-On)";

        public static AuthenticationTypes Parse(string input)
        {
            if (input == Basic)
            {
                return AuthenticationTypes.Basic;
            }
            
            if (input == OpenIdConnect)
            {
                return AuthenticationTypes.OpenIdConnect;
            }
            
            if (input == Windows)
            {
                return AuthenticationTypes.Windows;
            }
            
            if (input == WindowsPassThrough)
            {
                return AuthenticationTypes.WindowsPassThrough;
            }

            // Any other string, including null or a different casing such as "basic", ends here
            // with an ArgumentException that quotes the input.
            throw new ArgumentException($"Unexpected authentication type: '{input}'");
        }

        /// <summary>
        /// Builds a new array on each read, so a caller that changes it does not affect later
        /// reads.
        /// </summary>
        public static string[] All => new[] { Basic, OpenIdConnect, Windows, WindowsPassThrough };
    }
}
