/*
 * Decides whether a claims principal may run the forms page create operation on a page resource,
 * and lists the users that stored permissions grant it to. The outer executor accepts a request
 * only when the resource URI carries a page id and the operation is the create URI. It gets its
 * worker Instance from an injected factory. Instance reads the repository's permissions for the
 * resource and keeps those with a matching operation. It then passes them to PermissionTester for
 * a yes/no answer, or expands the granting agents into user summaries through the authentication
 * service.
 */
using System;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Executors;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.App.Forms.Authorization.Executors
{
    public class FormsPageManagePermissionExecutor : PermissionExecutorBase<FormsPageManagePermissionExecutor.Instance>
    {
        /// <summary>
        /// Invoked on every createInstance call, so the factory alone decides which repository and
        /// services each Instance receives.
        /// </summary>
        private readonly Func<Instance> _instanceFactory;

        public FormsPageManagePermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        public override bool Handles(string resource, string operation)
        {
            return isResource(resource) && operation == "http://webapps.prirator.com/authorization/operations/forms/page#create";
        }

        private static bool isResource(string resource)
        {
            // Reuses the Instance parser, so a resource counts as a page exactly when GetPageId
            // returns a non-null id.
            return Instance.GetPageId(resource) != null;
        }

        protected override Instance createInstance()
        {
            return _instanceFactory();
        }

        public class Instance : ExecutorInstanceBase
        {
            private readonly IPermissionsRepository _permissionsRepository;
            private readonly IAuthenticationService _authService;
            private readonly IPermissionsService _authz;

            public Instance(IPermissionsRepository permissionsRepository, IAuthenticationService authService,
                IPermissionsService authz) :base()
            {
                _permissionsRepository = permissionsRepository;
                _authService = authService;
                _authz = authz;
            }

            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                // guard succeeds when the operation is the create URI or the resource has a page
                // id; a failing guard denies before the repository is queried.
                if (!guard(resource, operation))
                    return false;

                // Permissions are tested against claims, so a principal that is not a
                // ClaimsPrincipal, null included, is denied.
                var principalWithClaims = principal as ClaimsPrincipal;
                if (principalWithClaims == null)
                    return false;

                bool isAuthorized;
                var test = PermissionTester.Test(principalWithClaims, pagePermissions(resource, operation),
                    out isAuthorized);

                // Access needs both the tester's return value and its out flag to be true; either
                // one false means no.
                return test && isAuthorized;
            }
            
            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                // The query is deferred, so the lookup and filter run only when the tester or
                // GetAuthorized enumerates it; the operation must equal the string exactly, case
                // included.
                return _permissionsRepository
                    .ForResource(resource)
                    .Where(p => p.Operation == operation);
            }
            
            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                return GetAuthorized(pagePermissions(resource, operation));
            }
            
            private IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
            {
                // Only granting permissions add users, and non-granting entries are dropped rather
                // than removing anyone. Users reached through several permissions are collapsed by
                // UserEqualityComparer, and ToList runs every service call once, here.
                return permissions
                    .Where(permission => permission.Grant)
                    .SelectMany(permission =>
                    {
                        switch (permission.Agent)
                        {
                            // Both agent kinds expand to whatever the authentication service
                            // returns for an empty filter.
                            case AuthenticatedAgent _:
                            case GlobalAgent _:
                                return _authService.GetUsers(new UserSearchFilter());
                            case RoleAgent agent:
                                return _authService.GetUsers(new UserSearchFilter {Role = agent.RoleId});
                            case UserAgent agent:
                                // The user id is passed as a search term, so the result is
                                // whatever the service's term search matches for it.
                                return _authService.GetUsers(new UserSearchFilter {Term = agent.UserId});
                            case NorvetraGroupAgent agent:
                                // Group agents carry their members, so summaries are built from
                                // group data without calling the authentication service.
                                var users = new List<UserSummary>();
                                var uu = agent.Users.Select(user => new UserSummary
                                {
                                    Email = user.Email,
                                    Id = user.UserId,
                                    DisplayName = user.DisplayName
                                });
                                users.AddRange(uu);
                                return users.Distinct().ToList();
                        }

                        // Any agent type not matched above contributes no users.
                        return Enumerable.Empty<UserSummary>();
                    })
                    .Distinct(new UserEqualityComparer())
                    .ToList();
            }

            private bool guard(string resource, string operation)
            {
                return operation == "http://webapps.prirator.com/authorization/operations/forms/page#create"
                       || GetPageId(resource) != null;
            }

            protected internal static string GetPageId(string resource)
            {
                var match = Regex.Match(resource, @"http:\/\/webapps\.prirator\.com\/resource\/forms\/page#(.+)$");
                // With a single capture group, a successful match always has two groups: group 0
                // is the whole match and group 1 is the id.
                if (match.Success && match.Groups.Count == 2)
                    return match.Groups[1].Value;

                return null;
            }
        }
    }
}
