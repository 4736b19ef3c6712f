/*
 * Checks whether a claims principal may run the forms page view operation on a page resource, and
 * reports which users the page's stored permissions let view it. The executor takes only requests
 * that pair a page-id resource URI with the view operation URI. It obtains each worker Instance
 * from an injected factory. Unlike the create and overview instances, this one depends only on the
 * permissions repository and the authentication service. Both Authorize and Authorized start from
 * the same permission query: the repository's entries for the resource, narrowed to the requested
 * operation.
 */
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Executors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.App.Forms.Authorization.Executors
{
    public class FormsPageViewPermissionExecutor : PermissionExecutorBase<FormsPageViewPermissionExecutor.Instance>
    {
        /// <summary>
        /// createInstance calls this factory each time, so the factory decides what dependencies
        /// each Instance gets.
        /// </summary>
        private readonly Func<Instance> _instanceFactory;

        public FormsPageViewPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        public override bool Handles(string resource, string operation)
        {
            return isResource(resource) && operation == "http://webapps.prirator.com/authorization/operations/forms/page#view";
        }

        private static bool isResource(string resource)
        {
            // Delegates to Instance.GetPageId, so the page test and the id parsing stay identical.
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

            /// <summary>
            /// Unlike the create and overview instances, no permissions service is required here.
            /// </summary>
            public Instance(IPermissionsRepository permissionsRepository, IAuthenticationService authService) : base()
            {
                _permissionsRepository = permissionsRepository;
                _authService = authService;
            }
            
            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                // guard passes if the operation is the view URI or the resource has a page id; on
                // failure nothing is read from the repository.
                if (!guard(resource, operation))
                    return false;

                // Claims are required by the tester, so null or non-claims principals get false.
                var principalWithClaims = principal as ClaimsPrincipal;
                if (principalWithClaims == null)
                    return false;

                // Deferred query; the repository is read when PermissionTester enumerates it.
                var permissions = pagePermissions(resource, operation);
                bool isAuthorized;
                var test = PermissionTester.Test(principalWithClaims, permissions, out isAuthorized);
                // The result counts only when the tester returns true; in that case its out flag
                // is the answer, and otherwise access is denied.
                if (test)
                {
                    return isAuthorized;
                }

                return false;
            }
            
            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                return GetAuthorized(pagePermissions(resource, operation));
            }

            private IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
            {
                // Non-granting permissions are discarded, not subtracted. Users from all granting
                // permissions are merged, deduplicated by UserEqualityComparer, and materialized
                // by ToList, which is when the service calls run.
                return permissions
                    .Where(permission => permission.Grant)
                    .SelectMany(permission =>
                    {
                        switch (permission.Agent)
                        {
                            // Both kinds list whatever the authentication service returns for an
                            // empty filter.
                            case AuthenticatedAgent _:
                            case GlobalAgent _:
                                return _authService.GetUsers(new UserSearchFilter());
                                
                            // Filters the user search by the agent's role id.
                            case RoleAgent agent:
                                return _authService.GetUsers(new UserSearchFilter {Role = agent.RoleId});
                                
                            // The user id is used as a search Term, so the service's term search
                            // decides which users are returned.
                            case UserAgent agent:
                                return _authService.GetUsers(new UserSearchFilter {Term = agent.UserId});
                                
                            // Group members are taken from the agent and mapped to summaries
                            // without a service call.
                            case NorvetraGroupAgent agent:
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

                        // Other agent types yield no users.
                        return Enumerable.Empty<UserSummary>();
                    })
                    .Distinct(new UserEqualityComparer())
                    .ToList();
            }


            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                // Keeps permissions whose Operation equals the requested string exactly, case
                // included.
                return _permissionsRepository
                    .ForResource(resource)
                    .Where(p => p.Operation == operation);
            }
            
            private bool guard(string resource, string operation)
            {
                // A true result needs only one of the two conditions.
                return operation == "http://webapps.prirator.com/authorization/operations/forms/page#view"
                       || GetPageId(resource) != null;
            }
            
            protected internal static string GetPageId(string resource)
            {
                // Only the end is anchored: "…/forms/page#home" yields "home", a trailing "page#"
                // yields null because .+ needs a character, and a null resource throws
                // ArgumentNullException.
                var match = Regex.Match(resource, @"http:\/\/webapps\.prirator\.com\/resource\/forms\/page#(.+)$");
                // A successful match with one capture group has exactly two groups, so the id is
                // always group 1.
                if (match.Success && match.Groups.Count == 2)
                    return match.Groups[1].Value;

                return null;
            }
        }
    }
}
