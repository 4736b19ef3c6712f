/*
 * Decides whether a claims principal may delete an indexing page, and lists the users who hold
 * that right. Handles accepts a request only when the resource URI yields a page id and the
 * operation is the page-delete URI. Each check runs on a fresh Instance from the injected factory.
 * The Instance gets the stored permissions for the resource, keeps those for the operation, and
 * either tests the principal against them or expands the granting ones into user summaries by
 * agent type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.App.Indexing.Authorization.Executors
{
    public class IndexingPageActionDelete : PermissionExecutorBase<IndexingPageActionDelete.Instance>
    {
        /// <summary>
        /// Invoked on every createInstance call, so the factory decides the lifetime of each
        /// Instance and its dependencies.
        /// </summary>
        private readonly Func<Instance> _instanceFactory;

        public IndexingPageActionDelete(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        /// <inheritdoc />
        public override bool Handles(string resource, string operation)
        {
            // Both parts must hold: the resource must yield a page id, and the operation must
            // match the delete URI by exact ordinal comparison.
            return isResource(resource) && operation == "http://webapps.prirator.com/authorization/operations/indexing/page/action#delete";
        }

        private static bool isResource(string resource) => Instance.GetPageId(resource) != null;

        /// <inheritdoc />
        protected override Instance createInstance() => _instanceFactory.Invoke();

        public class Instance : ExecutorInstanceBase
        {
            private readonly IPermissionsRepository _permissionsRepository;
            private readonly IAuthenticationService _authService;

            public Instance(IPermissionsRepository permissionsRepository, IAuthenticationService authService)
            {
                _permissionsRepository = permissionsRepository;
                _authService = authService;
            }


            /// <inheritdoc />
            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                if (!guard(resource, operation)) return false;

                // Only ClaimsPrincipal is tested, because PermissionTester works on claims; any
                // other principal is denied.
                if (!(principal is ClaimsPrincipal user)) return false;

                var permissions = pagePermissions(resource, operation);

                // A decision from the tester is returned as is; when it reaches none, the request
                // is denied.
                if (PermissionTester.Test(user, permissions, out var authorized, TestOptimism.Opt)) return authorized;

                return false;
            }

            /// <inheritdoc />
            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                return GetAuthorized(pagePermissions(resource, operation));
            }

            private IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
            {
                // Only grant permissions are expanded here; deny permissions are not consulted
                // when building this list.
                var authorized =
                    from permission in permissions
                        //only grants
                    where permission.Grant
                    from user in (new Func<IEnumerable<UserSummary>>(() =>
                    {
                        switch (permission.Agent)
                        {
                            // These agents name no specific users or groups, so the empty filter
                            // asks the auth service for all users.
                            case AuthenticatedAgent _:
                            case GlobalAgent _:
                                //no explicit grants/denies to users/groups
                                return _authService.GetUsers(new UserSearchFilter());

                            case RoleAgent roleAgent:
                                return _authService.GetUsers(
                                    new UserSearchFilter {Role = roleAgent.RoleId});
                            case UserAgent userAgent:
                                // The user id is passed as a search term, so the result is
                                // whatever the auth service matches for that term.
                                return _authService.GetUsers(new UserSearchFilter {Term = userAgent.UserId});
                            case NorvetraGroupAgent groupAgent:
                                var users = new List<UserSummary>();
                                // Group members come from the agent's own user data, so this
                                // branch makes no auth service call.
                                var usersInGroup = groupAgent.Users.Select(user => new UserSummary
                                    {Email = user.Email, Id = user.UserId, DisplayName = user.DisplayName});
                                users.AddRange(usersInGroup);
                                return users.Distinct().ToList();
                            default:
                                return Enumerable.Empty<UserSummary>();
                        }
                    })())
                    select user;
                // Removes duplicates across permissions: a user granted both through a role and
                // directly appears once. ToList runs every service query now rather than at the
                // caller's enumeration.
                return authorized.Distinct(new UserEqualityComparer()).ToList();
            }

            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                // Operation is matched by exact string equality; the sequence is lazy and is only
                // enumerated by Authorize or GetAuthorized.
                var permissions = _permissionsRepository.ForResource(resource)
                    .Where(p => p.Operation == operation);
                return permissions;
            }

            private bool guard(string resource, string operation)
            {
                return operation == "http://webapps.prirator.com/authorization/operations/indexing/page/action#delete" || GetPageId(resource) != null;
            }


            internal protected static string GetPageId(string resource)
            {
                // Captures everything after "page#" to the end of the string, so
                // ".../indexing/page#42" gives "42".
                var match = Regex.Match(resource, @"http:\/\/webapps\.prirator\.com\/resource\/indexing\/page#(.+)$");
                return match.Groups.Count != 2 ? null : match.Groups[1].Value;
            }
        }
    }
}
