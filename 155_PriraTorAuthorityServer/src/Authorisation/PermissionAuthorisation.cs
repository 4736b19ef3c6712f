// Written for the build: the authorisation behind [Permission("Area.Action")] (PermissionAttribute
// names the policy "Permission:Area.Action"). AuthorisationPolicyProvider turns such a policy name
// into a policy that needs a signed-in user holding that permission; PermissionAuthorisationHandler
// checks it against the permissions of the user's roles (PermissionManager). Users come from the
// Identity cookie or the ApiKey scheme.
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Options;
using PriraTor.AuthorityServer.Authentication.ApiKey;
using PriraTor.AuthorityServer.Users;

namespace PriraTor.AuthorityServer.Authorisation
{
    /// <summary>
    /// Holds one permission string. The handler below satisfies it only when the signed-in user's
    /// permissions contain that string, ignoring case.
    /// </summary>
    public class PermissionRequirement : IAuthorizationRequirement
    {
        public PermissionRequirement(string permission)
        {
            Permission = permission;
        }

        public string Permission { get; }
    }

    public class AuthorisationPolicyProvider : IAuthorizationPolicyProvider
    {
        private readonly DefaultAuthorizationPolicyProvider _fallback;

        /// <summary>
        /// Every policy built here authenticates with both the Identity cookie and the ApiKey
        /// scheme, so a cookie user and an ApiKey caller can pass the same policy.
        /// </summary>
        private static readonly string[] AUTHENTICATION_SCHEMES =
        {
            IdentityConstants.ApplicationScheme,
            ApiKeyAuthenticationOptions.AuthenticationScheme,
        };

        public AuthorisationPolicyProvider(IOptions<AuthorizationOptions> options)
        {
            _fallback = new DefaultAuthorizationPolicyProvider(options);
        }

        private static AuthorizationPolicyBuilder AuthenticatedUser() =>
            new AuthorizationPolicyBuilder(AUTHENTICATION_SCHEMES).RequireAuthenticatedUser();

        /// <summary>
        /// A plain [Authorize] with no policy name gets this policy: any user signed in through
        /// either scheme, with no permission check.
        /// </summary>
        public Task<AuthorizationPolicy> GetDefaultPolicyAsync() => Task.FromResult(AuthenticatedUser().Build());

        /// <summary>
        /// Taken from AuthorizationOptions, so endpoints without any authorisation attribute behave
        /// as configured there.
        /// </summary>
        public Task<AuthorizationPolicy?> GetFallbackPolicyAsync() => _fallback.GetFallbackPolicyAsync();

        public async Task<AuthorizationPolicy?> GetPolicyAsync(string policy_name)
        {
            // Permission policies are built each time they are asked for, not registered up front,
            // so any permission named in an attribute works without setup. The permission taken
            // from the name becomes the policy's only extra requirement.
            if (PermissionPolicyName.IsMatch(policy_name))
            {
                return AuthenticatedUser()
                    .AddRequirements(new PermissionRequirement(PermissionPolicyName.GetPermission(policy_name)))
                    .Build();
            }

            if (policy_name == PolicyNames.RequireAuthenticatedUser)
            {
                return AuthenticatedUser().Build();
            }

            // Any other name resolves to a policy registered in AuthorizationOptions. The default
            // provider returns null for a name it does not know.
            return await _fallback.GetPolicyAsync(policy_name);
        }
    }

    public class PermissionAuthorisationHandler : AuthorizationHandler<PermissionRequirement>
    {
        private readonly UserManager<IdentityUser> _userManager;
        private readonly RoleManager<IdentityRole> _roleManager;
        private readonly PermissionManager _permissionManager;

        public PermissionAuthorisationHandler(UserManager<IdentityUser> user_manager, RoleManager<IdentityRole> role_manager, PermissionManager permission_manager)
        {
            _userManager = user_manager;
            _roleManager = role_manager;
            _permissionManager = permission_manager;
        }

        protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, PermissionRequirement requirement)
        {
            // Without a signed-in user the requirement stays unmet, which denies access. The
            // handler never calls Fail, so other handlers can still satisfy the requirement.
            if (context.User.Identity?.IsAuthenticated != true)
            {
                return;
            }

            var permissions = new List<string>();
            // Finds the stored user from the principal's user id claim. A principal with no
            // matching stored user goes to the role-claim branch instead.
            var user = await _userManager.GetUserAsync(context.User);
            if (user != null)
            {
                permissions.AddRange(await _permissionManager.GetUserPermissions(user));
            }
            else
            {
                // Users of the ApiKey scheme carry their role as a claim.
                foreach (var role_name in context.User.FindAll(ClaimTypes.Role).Select(c => c.Value))
                {
                    // A role claim that names no stored role is skipped rather than failing the
                    // check.
                    var role = await _roleManager.FindByNameAsync(role_name);
                    if (role != null)
                    {
                        permissions.AddRange(await _permissionManager.GetRolePermissions(role));
                    }
                }
            }

            // A stored permission that differs only in letter case still satisfies the
            // requirement.
            if (permissions.Contains(requirement.Permission, StringComparer.OrdinalIgnoreCase))
            {
                context.Succeed(requirement);
            }
        }
    }
}
