// Joined from 039_PriraTorWebAppsConnectorsAuthent/src/OAuth2 (the web app's copy of this OAuth2 client), in the namespace this part's files name.
namespace PriraTor.Integrations.Authentication.OAuth2
{
    using System;

    public static class OAuthTokenExtensions
    {
        /// <summary>
        /// An error is any non-empty error code; a null or empty code counts as no error.
        /// </summary>
        public static bool HasError(this OAuthToken token) => !string.IsNullOrEmpty(token.ErrorCode);

        /// <summary>
        /// A token with no expiry time never counts as expired, and a token expiring exactly now
        /// already does.
        /// </summary>
        public static bool HasExpired(this OAuthToken token) => token.ExpiresAt is not null && token.ExpiresAt <= DateTimeOffset.Now;
    }
}
