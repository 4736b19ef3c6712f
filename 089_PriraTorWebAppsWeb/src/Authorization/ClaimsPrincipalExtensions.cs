/*
 * Adds a claim to the principal's primary identity, which must be a ClaimsIdentity or the cast
 * throws.
 */
using System.Security.Claims;

namespace PriraTor.WebApps.Web.Authorization
{
    public static class ClaimsPrincipalExtensions
    {
        public static void AddClaim(this ClaimsPrincipal principal, Claim claim)
        {
            ((ClaimsIdentity)principal.Identity).AddClaim(claim);
        }
    }
}
