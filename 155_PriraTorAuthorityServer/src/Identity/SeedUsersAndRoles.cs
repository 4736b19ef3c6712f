// Written for the build: run by the database modules after their migrations. It makes sure the
// built-in roles exist with their permissions and that the Admin user exists in the Admin role.
// A new Admin user has no password: it is set with the console command
// "setuserpassword --username Admin --password ...".
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Licensing;
using PriraTor.AuthorityServer.Users;

namespace PriraTor.AuthorityServer.Identity
{
    /// <summary>
    /// Each step checks before it creates, so running this after every migration leaves a seeded
    /// database unchanged apart from topping up the Admin role.
    /// </summary>
    public class SeedUsersAndRoles
    {
        public const string ADMIN_USER_NAME = "Admin";

        /// <summary>
        /// Every permission the controllers ask for.
        /// </summary>
        public static readonly string[] AllPermissions =
        {
            AdministrationPermissions.Read, AdministrationPermissions.Modify,
            BackupsPermissions.Read, BackupsPermissions.Modify,
            ConfigProfilesPermissions.Read, ConfigProfilesPermissions.Modify,
            DiscoveryPermissions.Read, DiscoveryPermissions.Modify,
            IdCountersPermissions.Read, IdCountersPermissions.Increment, IdCountersPermissions.Modify,
            LicensingPermissions.Read, LicensingPermissions.Modify, LicensingPermissions.Claim,
            LineItemsPermissions.Read, LineItemsPermissions.Modify,
            LookupTablesPermissions.Read, LookupTablesPermissions.Modify, LookupTablesPermissions.ModifyData,
            ResourceLocksPermissions.Read, ResourceLocksPermissions.Modify,
            UsersPermissions.Read, UsersPermissions.Modify,
        };

        /// <summary>
        /// What the clients of the server need: reading, counting, claiming licences and locks.
        /// </summary>
        public static readonly string[] ClientPermissions =
        {
            ConfigProfilesPermissions.Read,
            DiscoveryPermissions.Read, DiscoveryPermissions.Modify,
            IdCountersPermissions.Read, IdCountersPermissions.Increment,
            LicensingPermissions.Read, LicensingPermissions.Claim,
            LineItemsPermissions.Read, LineItemsPermissions.Modify,
            LookupTablesPermissions.Read, LookupTablesPermissions.ModifyData,
            ResourceLocksPermissions.Read, ResourceLocksPermissions.Modify,
        };

        private readonly ILogger<SeedUsersAndRoles> _logger;
        private readonly RoleManager<IdentityRole> _roleManager;
        private readonly UserManager<IdentityUser> _userManager;
        private readonly PermissionManager _permissionManager;

        public SeedUsersAndRoles(ILogger<SeedUsersAndRoles> logger, RoleManager<IdentityRole> role_manager, UserManager<IdentityUser> user_manager, PermissionManager permission_manager)
        {
            _logger = logger;
            _roleManager = role_manager;
            _userManager = user_manager;
            _permissionManager = permission_manager;
        }

        public async Task ExecuteAsync()
        {
            // Roles come first because AddToRoleAsync below needs the Admin role to exist.
            // Standard and ServiceAccount start with the same client permission list.
            await EnsureRoleAsync(BuiltinRoles.Admin.Name, AllPermissions);
            await EnsureRoleAsync(BuiltinRoles.Standard.Name, ClientPermissions);
            await EnsureRoleAsync(BuiltinRoles.ServiceAccount.Name, ClientPermissions);

            // An Admin user that is found is kept as it is, password included.
            var admin = await _userManager.FindByNameAsync(ADMIN_USER_NAME);
            if (admin == null)
            {
                _logger.LogInformation("Creating the {UserName} user", ADMIN_USER_NAME);
                admin = new IdentityUser(ADMIN_USER_NAME);
                // CreateAsync without a password stores no password hash. Any failure, such as a
                // rejected user name, stops seeding with an exception.
                ThrowIfFailed(await _userManager.CreateAsync(admin), "create the Admin user");
            }

            // This runs for new and existing users alike, so an Admin user that was taken out of
            // the Admin role is put back.
            if (!await _userManager.IsInRoleAsync(admin, BuiltinRoles.Admin.Name))
            {
                ThrowIfFailed(await _userManager.AddToRoleAsync(admin, BuiltinRoles.Admin.Name), "add the Admin user to the Admin role");
            }
        }

        private async Task EnsureRoleAsync(string role_name, IEnumerable<string> permissions)
        {
            // Permissions are set only when a role is created, so an existing Standard or
            // ServiceAccount role keeps whatever permissions it holds now.
            var role = await _roleManager.FindByNameAsync(role_name);
            if (role == null)
            {
                _logger.LogInformation("Creating the built-in role {RoleName}", role_name);
                role = new IdentityRole(role_name);
                ThrowIfFailed(await _roleManager.CreateAsync(role), "create role " + role_name);
                await _permissionManager.SetRolePermissions(role, permissions.ToList());
            }
            else if (role_name == BuiltinRoles.Admin.Name)
            {
                // The Admin role always holds every permission.
                var current = (await _permissionManager.GetRolePermissions(role)).ToList();
                // Example: an Admin role holding one custom permission and a lower-case copy of a
                // listed permission keeps both and gains the rest of AllPermissions. Because the
                // union ignores case, it keeps the first spelling and adds no duplicate.
                await _permissionManager.SetRolePermissions(role, current.Union(AllPermissions, StringComparer.OrdinalIgnoreCase).ToList());
            }
        }

        private static void ThrowIfFailed(IdentityResult result, string what)
        {
            if (!result.Succeeded)
            {
                // The message names the failed step and joins every Identity error description
                // with "; ", for example "Could not create role X: " followed by the errors.
                throw new InvalidOperationException($"Could not {what}: " + string.Join("; ", result.Errors.Select(e => e.Description)));
            }
        }
    }
}
