/*
 * Reads the current user's identifier and email from a principal, using claims when the principal
 * carries them and falling back to the identity name otherwise.
 */
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;

namespace PriraTor.WebApps.Util
{
    public static class IdentityHelper
    {
        public static string GetUserId(this IPrincipal principal)
        {
            if (principal is ClaimsPrincipal cp)
            {
                var userId = cp.FindFirst(claim => claim.Type == ClaimTypes.NameIdentifier)?.Value;

                // Lookup order is the NameIdentifier claim, then the Name claim, then
                // Identity.Name; the first non-null value wins, and null comes back if all three
                // are missing.
                userId ??= cp.FindFirst(claim => claim.Type == ClaimTypes.Name)?.Value ?? cp.Identity.Name;

                return userId;
            }
            return principal.Identity.Name;
        }

        /// <summary>
        /// Gets email from the specified principal.
        /// </summary>
        /// <param name="principal">The principal.</param>
        /// <returns>
        /// The E-mail.
        /// </returns>
        public static string GetEmail(this IPrincipal principal)
        {
            if (principal is ClaimsPrincipal cp)
            {
                var email = cp.FindFirst(c => c.Type == ClaimTypes.Email)?.Value;

                return email;
            }
            return null;
        }
    }

}
