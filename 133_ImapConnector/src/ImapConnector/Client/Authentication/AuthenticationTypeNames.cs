/*
 * Lists the authentication type names offered in the connection settings and maps each to its
 * AuthenticationTypes value. Matching is exact and case-sensitive, and any other input, including
 * null, throws ArgumentException.
 */
using System;

namespace ImapConnector.Client.Authentication
{
    internal static class AuthenticationTypeNames
    {
        public const string LOGIN = "Login";
        public const string OAUTH = "OAuth";

        public static string[] ALL { get { return new[] { LOGIN, OAUTH }; } }

        public static AuthenticationTypes Parse(string input)
        {
            switch (input)
            {
                case LOGIN: return AuthenticationTypes.Login;
                case OAUTH: return AuthenticationTypes.OAuth;
                default: throw new ArgumentException($"Unexpected authentication type: '{input}'");
            }
        }
    }
}
