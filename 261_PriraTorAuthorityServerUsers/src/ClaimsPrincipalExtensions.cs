/*
 * Picks a readable name for the signed-in principal. It tries the "name" claim, then
 * "preferred_username", then the identity's own Name, and skips any claim whose value is empty.
 */
using System.Linq;
using System.Security.Claims;

namespace PriraTor.AuthorityServer.Users
{
    internal static class ClaimsPrincipalExtensions
    {
        public static string? GetDisplayName( this ClaimsPrincipal claims_principal )
        {
            var claims_identity = claims_principal.Identity as ClaimsIdentity;
            // If the identity is not a ClaimsIdentity, or there is no identity, the method returns
            // null and does not try the fallbacks.
            if ( claims_identity == null )
            {
                return null;
            }

            // Only the first matching claim is read. For example, name "" with preferred_username
            // "user1" returns "user1".
            if ( claims_identity.HasClaim( c => c.Type == "name" ) )
            {
                var name = claims_identity.Claims.First( c => c.Type == "name" ).Value;
                if ( !string.IsNullOrEmpty( name ) )
                {
                    return name;
                }
            }

            if ( claims_identity.HasClaim( c => c.Type == "preferred_username" ) )
            {
                var preferred_username = claims_identity.Claims.First( c => c.Type == "preferred_username" ).Value;
                if ( !string.IsNullOrEmpty( preferred_username ) )
                {
                    return preferred_username;
                }
            }

            return claims_identity.Name;
        }
    }
}
