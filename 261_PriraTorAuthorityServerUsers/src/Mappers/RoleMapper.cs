/*
 * Turns Identity roles into the list and detail contracts. IsBuiltIn is worked out from the role
 * name each time, not read from storage.
 */
using System.Collections.Generic;
using PriraTor.AuthorityServer.Users.Contracts;
using Microsoft.AspNetCore.Identity;

namespace PriraTor.AuthorityServer.Users.Mappers
{
    internal static class RoleMapper
    {
        public static RoleDto Map( IdentityRole role )
        {
            return new RoleDto
            {
                Id        = role.Id,
                Name      = role.Name,
                IsBuiltIn = role.IsBuiltIn(),
            };
        }

        /// <summary>
        /// Unlike the first overload, this one is an extension method. The permissions list is
        /// attached as given, with no lookup.
        /// </summary>
        public static RoleDetailsDto Map( this IdentityRole role, IReadOnlyList<string> permissions )
        {
            return new RoleDetailsDto
            {
                Id          = role.Id,
                Name        = role.Name,
                IsBuiltIn   = role.IsBuiltIn(),
                Permissions = permissions,
            };
        }
    }
}
