/*
 * Maps the display names of the two supported OAuth grant types to the SDK's grant-type enum, and
 * ALL lists the names that Parse accepts.
 */
using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;
using System;

namespace PriraTor.Connectors.iManageWork.Authentication
{
    public static class OAuthGrantTypes
    {
        public const string IMPLICIT = "Implicit";
        public const string AUTHORIZATION_CODE = "Authorization Code";

        public static readonly string[] ALL = new[]
        {
            AUTHORIZATION_CODE,
            IMPLICIT,
        };

        public static OAuth2GrantTypes Parse(string grant_type)
        {
            // Matching is exact and case-sensitive, so "authorization code" or a null value falls
            // to the default and throws.
            switch (grant_type)
            {
                case AUTHORIZATION_CODE: return OAuth2GrantTypes.AuthorizationCode;
                case IMPLICIT: return OAuth2GrantTypes.Implicit;
                default: throw new Exception($"Authorisation Type '{grant_type}' is not valid");
            }
        }
    }
}
