/*
 * Marks three roles as built-in by matching the upper-case normalized role name. Any other name,
 * including null, is not built-in.
 */
using Microsoft.AspNetCore.Identity;

namespace PriraTor.AuthorityServer.Users
{
    internal static class IdentityRoleExtensions
    {
        public static bool IsBuiltIn( this IdentityRole role )
        {
            switch ( role.NormalizedName )
            {
                case "ADMIN":
                case "STANDARD":
                case "SERVICEACCOUNT": return true;
                default: return false;
            }
        }
    }
}
