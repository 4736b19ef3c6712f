/*
 * Authorizes the "manage" operation on a classification page. The outer executor claims a resource
 * and operation pair only when the resource string yields a page id and the operation is the
 * manage URI. It gets an Instance from the injected factory to do the actual check.
 * Instance.Authorize first requires the principal to pass the page's view check through the
 * permission service, then tests the stored manage permissions. Instance.Authorized turns the
 * granting permissions into a de-duplicated list of user summaries by asking the authentication
 * service for users for each kind of agent.
 */
using System.Security.Claims;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Contracts.Pages.Classification;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Web.Authorization.Permissions.Apps.Classification;

internal class ClassificationPageManagePermissionExecutor : PermissionExecutorBase<ClassificationPageManagePermissionExecutor.Instance>
{
    /// <summary>
    /// Called from createInstance; whether each call yields a fresh Instance or a shared one is up
    /// to how the factory is registered.
    /// </summary>
    readonly Func<Instance> _instanceFactory;

    public ClassificationPageManagePermissionExecutor(Func<Instance> instanceFactory)
    {
        _instanceFactory = instanceFactory;
    }

    #region Overrides of PermissionExecutor

    /// <summary>
    /// Both conditions must hold: "…/classification/page#42" with the manage operation matches, but
    /// the same resource with the view operation does not.
    /// </summary>
    public override bool Handles(string resource, string operation)
    {
        return isResource(resource)
               && operation == "http://webapps.prirator.com/authorization/operations/classification/page#manage";
    }

    static bool isResource(string resource)
    {
        return Instance.GetPageId(resource) != null;
    }

    protected override Instance createInstance()
    {
        return _instanceFactory();
    }

    #endregion

    public class Instance : ExecutorInstanceBase
    {
        readonly IPermissionsRepository _permissionsRepository;
        readonly IAuthenticationService _authService;
        private readonly IPermissionsService _permissionService;

        public Instance(IPermissionsRepository permissionsRepository, IAuthenticationService authService, IPermissionsService permissionService)
        {
            _permissionsRepository = permissionsRepository;
            _authService = authService;
            _permissionService = permissionService;
        }

        #region Overrides of PermissionExecutorInstance

        public override bool Authorize(System.Security.Principal.IPrincipal principal, string resource, string operation)
        {
            if (!guard(resource, operation))
                return false;

            // Both the permission service and PermissionTester take a ClaimsPrincipal, so any
            // other IPrincipal is refused.
            if (!(principal is ClaimsPrincipal claimsPrincipal))
                return false;

            // Manage is only possible for principals who can also view the page, checked against a
            // resource rebuilt from the page id; the ! assumes the resource matched the page
            // pattern.
            if (!_permissionService.Authorize(claimsPrincipal, ClassificationResource.ForPage(GetPageId(resource)!), "http://webapps.prirator.com/authorization/operations/classification/page#view"))
                return false;

            IEnumerable<IPermission> permissions = pagePermissions(resource, operation);

            // The return value says whether the permissions decided the case; when they did not,
            // the request is refused rather than allowed by default.
            if (PermissionTester.Test(claimsPrincipal, permissions, out bool result))
                return result;

            return false;
        }

        public override IEnumerable<UserSummary> Authorized(string resource, string operation)
        {
            return GetAuthorized(pagePermissions(resource, operation));
        }

        IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
        {
            // Only granting entries produce users; deny entries are dropped rather than subtracted
            // from the result.
            IEnumerable<IPermission>? grantPermissions = permissions.Where(permission => permission.Grant);

            // Users from all agents are merged and de-duplicated with UserEqualityComparer, so
            // someone reached through both a role and a direct entry is listed once.
            List<UserSummary> authorized = grantPermissions.SelectMany(permission =>
            {
                switch (permission.Agent)
                {
                    // Authenticated and global agents both cover everyone, so an empty filter
                    // fetches all users.
                    case AuthenticatedAgent _:
                    case GlobalAgent _:
                        return _authService.GetUsers(new UserSearchFilter());

                    case RoleAgent roleAgent:
                        return _authService.GetUsers(new UserSearchFilter { Role = roleAgent.RoleId });

                    case UserAgent userAgent:
                        // The stored user id is passed as a search term, so the result is whatever
                        // the user search returns for that term.
                        return _authService.GetUsers(new UserSearchFilter { Term = userAgent.UserId });

                    // Members come from the agent's own user list, not from the authentication
                    // service.
                    case NorvetraGroupAgent groupAgent:
                        List<UserSummary> summaries = new();
                        IEnumerable<UserSummary> users = groupAgent.Users
                            .Select(user => new UserSummary
                            {
                                Email = user.Email,
                                Id = user.UserId,
                                DisplayName = user.DisplayName
                            });
                        summaries.AddRange(users);
                        return summaries.Distinct().ToList();

                    default:
                        return Enumerable.Empty<UserSummary>();
                }
            }).Distinct(new UserEqualityComparer()).ToList();

            return authorized;
        }

        IEnumerable<IPermission> pagePermissions(string resource, string operation)
        {
            // Narrows everything stored for the resource to the requested operation, so view
            // entries on the same page are ignored when manage is asked.
            return _permissionsRepository.ForResource(resource).Where(p => p.Operation == operation);
        }

        static bool guard(string resource, string operation)
        {
            return operation == "http://webapps.prirator.com/authorization/operations/classification/page#manage"
                   || GetPageId(resource) != null;
        }

        #endregion

        protected internal static string? GetPageId(string resource)
        {
            // The page id is everything after "page#" to the end of the string: for
            // "…/classification/page#abc/1" it is "abc/1". The pattern has no start anchor, so
            // text before the URI still matches.
            Match m = Regex.Match(
                resource,
                "http:\\/\\/webapps\\.prirator\\.com\\/resource\\/classification\\/page#(.+)$");

            if (m.Success && m.Groups.Count == 2)
                return m.Groups[1].Value;

            return null;
        }
    }
}
