/*
 * Treats permissions as role claims of one fixed type. A user's permissions are these claims
 * collected across all roles the user holds. A role's permission set is rewritten by adding and
 * removing claims until it matches a requested list. All reads and writes go through UserManager
 * and RoleManager.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Users
{
    public sealed class PermissionManager
    {
        /// <summary>
        /// Only claims with exactly this type count as permissions. Every method here leaves other
        /// role claims alone.
        /// </summary>
        private const string PermissionClaimType = "https://apis.prirator.com.au/claims/permission";

        private readonly ILogger               _logger;
        private readonly UserManager<IdentityUser> _userManager;
        private readonly RoleManager<IdentityRole> _roleManager;

        public PermissionManager( ILogger<PermissionManager> logger, UserManager<IdentityUser> user_manager, RoleManager<IdentityRole> role_manager )
        {
            _logger      = logger;
            _userManager = user_manager;
            _roleManager = role_manager;
        }

        public async Task<IEnumerable<string>> GetUserPermissions( IdentityUser user )
        {
            var role_names   = await _userManager.GetRolesAsync( user );
            var permissions  = new List<string>();

            // Permissions are appended role by role without removing duplicates, so a permission
            // held through two roles appears twice.
            foreach ( var role_name in role_names )
            {
                var role = await _roleManager.FindByNameAsync( role_name );
                // A role name held by the user but missing from the role store is logged and
                // skipped, and the lookup carries on.
                if ( role == null )
                {
                    _logger.LogWarning( "Could not find role by name '{Name}'", role_name );
                    continue;
                }

                var role_permissions = await GetRolePermissions( role );
                permissions.AddRange( role_permissions );
            }

            return permissions;
        }

        public async Task<IEnumerable<string>> GetRolePermissions( IdentityRole role )
        {
            var claims = await GetRolePermissionClaims( role );

            var permissions = new List<string>();
            foreach ( var claim in claims )
            {
                if ( claim.Type == PermissionClaimType )
                {
                    permissions.Add( claim.Value );
                }
            }

            return permissions;
        }

        public async Task SetRolePermissions( IdentityRole role, IEnumerable<string> permissions )
        {
            var claims = await GetRolePermissionClaims( role );

            // Works in two passes against one read of the existing claims: first add what is
            // missing, then remove what was not requested. For example, existing {read, write} and
            // requested {Read, delete}: Read matches read ignoring case, delete is added and write
            // is removed.
            foreach ( var permission in permissions )
            {
                if ( !claims.Any( claim => claim.Value.Equals( permission, System.StringComparison.OrdinalIgnoreCase ) ) )
                {
                    _logger.LogInformation( "Adding permission {Permission} to role {RoleName}", permission, role.Name );
                    await _roleManager.AddClaimAsync( role, new Claim( PermissionClaimType, permission ) );
                }
            }

            foreach ( var claim in claims )
            {
                if ( !permissions.Contains( claim.Value, System.StringComparer.CurrentCultureIgnoreCase ) )
                {
                    _logger.LogInformation( "Removing permission {Permission} from role {RoleName}", claim.Value, role.Name );
                    await _roleManager.RemoveClaimAsync( role, claim );
                }
            }
        }

        private async Task<IEnumerable<Claim>> GetRolePermissionClaims( IdentityRole role )
        {
            var claims = await _roleManager.GetClaimsAsync( role );

            // The Where filter is deferred, so each enumeration runs it again over the claim list
            // fetched once here.
            return claims.Where( claim => claim.Type == PermissionClaimType );
        }
    }
}
