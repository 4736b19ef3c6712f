/*
 * Answers whether a claims principal may run the forms page overview operation on a page resource,
 * and which users the stored permissions grant it to. Handles accepts only resource URIs with a
 * page id paired with the overview operation URI. createInstance delegates to an injected factory
 * for the worker Instance. Instance pulls the resource's permissions from the repository and keeps
 * those with the same operation. Authorize feeds them to PermissionTester, while Authorized
 * expands granting agents into user summaries via the authentication service and removes
 * duplicates.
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
    public class FormsPageOverviewPermissionExecutor : PermissionExecutorBase<FormsPageOverviewPermissionExecutor.Instance>
    {
        /// <summary>
        /// Called on each createInstance call; the factory supplies the Instance and its repository
        /// and service dependencies.
        /// </summary>
        private readonly Func<Instance> _instanceFactory;

        public FormsPageOverviewPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        public override bool Handles(string resource, string operation)
        {
            return isResource(resource) && operation == "http://webapps.prirator.com/authorization/operations/forms/page#overview";
        }

        private static bool isResource(string resource)
        {
            // A resource is a page exactly when the shared regex in Instance extracts a non-null
            // id.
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
                IPermissionsService authz) : base()
            {
                _permissionsRepository = permissionsRepository;
                _authService = authService;
                _authz = authz;
            }
            
            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                // guard accepts when the operation is the overview URI or the resource has a page
                // id; otherwise access is refused without a repository lookup.
                if (!guard(resource, operation))
                    return false;

                // The tester needs claims, so null or non-claims principals are denied outright.
                var principalWithClaims = principal as ClaimsPrincipal;
                if (principalWithClaims == null)
                    return false;

                // Deferred LINQ: nothing is read from the repository until PermissionTester
                // enumerates this sequence.
                var permissions = pagePermissions(resource, operation);
                bool isAuthorized;
                var test = PermissionTester.Test(principalWithClaims, permissions, out isAuthorized);

                // Both the tester's result and its out flag must be true; any other combination
                // denies.
                return test && isAuthorized;
            }

            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                return GetAuthorized(pagePermissions(resource, operation));
            }

            private IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
            {
                // Non-granting permissions are filtered out and do not take users away from the
                // list. Results from every granting permission are merged, deduplicated with
                // UserEqualityComparer, and materialized by ToList.
                return permissions
                    .Where(permission => permission.Grant)
                    .SelectMany(permission =>
                    {
                        switch (permission.Agent)
                        {
                            // Authenticated and global agents both map to an unfiltered user
                            // search, so they list whatever the service returns for an empty
                            // filter.
                            case AuthenticatedAgent _:
                            case GlobalAgent _:
                                return _authService.GetUsers(new UserSearchFilter());
                                
                            case RoleAgent agent:
                                // The role id becomes the filter's Role, so the service returns
                                // that role's members.
                                return _authService.GetUsers(new UserSearchFilter {Role = agent.RoleId});
                                
                            case UserAgent agent:
                                // The user id is sent as the search Term rather than as an exact
                                // id, so the service's term matching decides who is returned.
                                return _authService.GetUsers(new UserSearchFilter {Term = agent.UserId});
                                
                            // Members come from the group agent itself; each is copied into a
                            // UserSummary with email, id and display name.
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

                        // Unrecognized agent types add nothing, so they cannot widen the list.
                        return Enumerable.Empty<UserSummary>();
                    })
                    .Distinct(new UserEqualityComparer())
                    .ToList();
            }
            
            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                // Operation comparison is ordinal string equality, so a differently cased
                // operation URI matches no permission.
                return _permissionsRepository
                    .ForResource(resource)
                    .Where(p => p.Operation == operation);
            }
            
            private bool guard(string resource, string operation)
            {
                // Either condition alone is enough for guard to pass.
                return operation == "http://webapps.prirator.com/authorization/operations/forms/page#overview"
                       || GetPageId(resource) != null;
            }
            
            
            protected internal static string GetPageId(string resource)
            {
                // $ ties the id to the end of the string and .+ rejects an empty id:
                // "…/forms/page#x1" gives "x1", "…/forms/page#" gives null, and a null resource
                // throws ArgumentNullException.
                var match = Regex.Match(resource, @"http:\/\/webapps\.prirator\.com\/resource\/forms\/page#(.+)$");
                // The single capture group means a successful match reports exactly two groups,
                // with the id in group 1.
                if (match.Success && match.Groups.Count == 2)
                    return match.Groups[1].Value;
                return null;
            }
        }
    }
}
