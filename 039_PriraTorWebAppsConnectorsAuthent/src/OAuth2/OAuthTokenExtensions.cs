/*
 * Token checks: errors mean a non-empty ErrorCode; expired means ExpiresAt is set and not later
 * than now.
 */
namespace PriraTor.WebApps.Connectors.Authentication.OAuth2
{
    using System;

    public static class OAuthTokenExtensions
    {
        public static bool HasError(this OAuthToken token) => !string.IsNullOrEmpty(token.ErrorCode);

        public static bool HasExpired(this OAuthToken token) => token.ExpiresAt is not null && token.ExpiresAt <= DateTimeOffset.Now;
    }
}
