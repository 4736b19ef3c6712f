using System;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.IxlevanAuthority.Authentication
{
    /// <summary>
    /// Defines grant type names.
    /// </summary>
    public static class GrantTypeNames
    {
        #region Names

        /// <summary>
        /// Authorization code grant.
        /// </summary>
        public const string AuthorizationCode = "Authorization Code";

        /// <summary>
        /// Client credentials grant.
        /// </summary>
        public const string ClientCredentials = "Client Credentials";

        /// <summary>
        /// Implicit grant.
        /// </summary>
        public const string Implicit = "Implicit";

        /// <summary>
        /// Resource owner password credentials grant.
        /// </summary>
        public const string PasswordCredentials = "Password Credentials";

        #endregion Names

        #region Methods

        /// <summary>
        /// Parses the specified name into an <see cref="OAuth2GrantTypes"/> value.
        /// </summary>
        /// <param name="input">
        /// A grant name.
        /// </param>
        /// <returns>
        /// An <see cref="OAuth2GrantTypes"/> value.
        /// </returns>
        public static OAuth2GrantTypes Parse(string input)
        {
            // Matching is exact and case sensitive, so "client credentials" throws. A null input
            // matches no case and throws as well.
            switch (input)
            {
                case AuthorizationCode:
                    return OAuth2GrantTypes.AuthorizationCode;

                case ClientCredentials:
                    return OAuth2GrantTypes.ClientCredentials;

                case Implicit:
                    return OAuth2GrantTypes.Implicit;

                case PasswordCredentials:
                    return OAuth2GrantTypes.PasswordCredentials;
            }

            // Parse accepts exactly the names returned by All. Keep this switch and All in step
            // when adding a grant.
            throw new ArgumentException("Unexpected grant type: '" + input + "'");
        }

        /// <summary>
        /// Gets a collection of the grant type names.
        /// </summary>
        public static string[] All { get { return new[] { AuthorizationCode, ClientCredentials, Implicit, PasswordCredentials }; } }

        #endregion Methods
    }
}
