/*
 * Maps stored text values for authentication type and OAuth grant type onto enums. Each class
 * pairs string constants with an array listing them as choices and a Parse method that turns a
 * saved string back into an enum value.
 */
namespace PriraTor.Connectors.iManageWork.Authentication
{
    public static class AuthenticationTypes
    {
        /// <summary>
        /// Represents the available authentication types.
        /// </summary>
        public enum Options
        {
            /// <summary>
            /// Represents the authentication option for username and password authentication.
            /// </summary>
            Login,

            /// <summary>
            /// Represents the authentication option for OAuth authentication.
            /// </summary>
            OAuth
        }

        public const string LOGIN = "Login";
        public const string OAUTH = "OAuth";

#pragma warning disable IDE0055

        /// <summary>
        /// Lists the choices in this order, and each entry must match a case in Parse or selecting
        /// it would throw.
        /// </summary>
        public static readonly string[] AUTHENTICATION_TYPES = new[]
        {
            LOGIN,
            OAUTH
        };

#pragma warning restore IDE0055

        public static Options Parse(string authentication_type)
        {
            // Matching is exact and case-sensitive, so "login" or a null value falls to default
            // and throws instead of yielding Login.
            switch (authentication_type)
            {
                case LOGIN: return Options.Login;
                case OAUTH: return Options.OAuth;
                default: throw new Exception($"Authentication Type '{authentication_type}' is not valid");
            }
        }
    }

    public static class OAuthGrantTypes
    {
        public const string IMPLICIT = "Implicit";
        public const string AUTHORIZATION_CODE = "Authorization Code";

#pragma warning disable IDE0055

        /// <summary>
        /// Authorization Code is listed ahead of Implicit.
        /// </summary>
        public static readonly string[] ALL = new[]
        {
            AUTHORIZATION_CODE,
            IMPLICIT
        };

#pragma warning restore IDE0055

        public static Integrations.Authentication.OAuth2.OAuth2GrantTypes Parse(string grant_type)
        {
            // Converts to the shared integrations enum rather than a local one, and any unmatched
            // or null string throws here too.
            switch (grant_type)
            {
                case AUTHORIZATION_CODE: return Integrations.Authentication.OAuth2.OAuth2GrantTypes.AuthorizationCode;
                case IMPLICIT: return Integrations.Authentication.OAuth2.OAuth2GrantTypes.Implicit;
                default: throw new Exception($"Authorisation Type '{grant_type}' is not valid");
            }
        }
    }
}
