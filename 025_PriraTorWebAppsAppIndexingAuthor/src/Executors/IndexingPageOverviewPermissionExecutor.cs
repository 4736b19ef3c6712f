/*
 * Answers whether a claims principal may see the overview of an indexing page, and which users
 * hold that right. Handles accepts the request only for a resource whose id parses through
 * GetPageId together with the exact overview operation URI. The executor then gets an Instance
 * from its injected factory. The instance loads the resource's permissions, keeps those for the
 * requested operation, and either tests them against the caller's claims or turns the granting
 * agents into a de-duplicated list of users.
 */
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Account.Profile;

namespace PriraTor.WebApps.App.Indexing.Authorization.Executors
{
    public class IndexingPageOverviewPermissionExecutor : PermissionExecutorBase<IndexingPageOverviewPermissionExecutor.Instance>
    {
        /// <summary>
        /// createInstance returns whatever this factory builds, so instance lifetime and
        /// dependencies are set where the factory is registered.
        /// </summary>
        private readonly Func<Instance> _instanceFactory;
        public IndexingPageOverviewPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }
        /// <summary>
        /// Requires a parseable page id and an ordinal match on the overview URI. The same page
        /// resource paired with the manage or search operation is not handled here.
        /// </summary>
        public override bool Handles(string resource, string operation)
        {
            return isResource(resource) && operation == "http://webapps.prirator.com/authorization/operations/indexing/page#overview";
        }
        private static bool isResource(String resource)
        {
            // Uses the instance's static parser so the outer check and the instance agree on what
            // a page resource looks like.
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
            private readonly IProfileService _profileService;
            public Instance(IPermissionsRepository permissionsRepository, IAuthenticationService authService, IPermissionsService authz, IProfileService profileService)
            {
                _permissionsRepository = permissionsRepository;
                _authService = authService;
                _authz = authz;
                _profileService = profileService;
            }
            /// <summary>
            /// Access is granted only if PermissionTester both decides and allows. There is no
            /// fallback after the test.
            /// </summary>
            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                /**
                 * Guard clause
                 */
                if (!guard(resource, operation))
                {
                    // guard succeeds when the operation is the overview URI or when the resource
                    // has a page id. Failing it therefore needs both to be false.
                    return false;
                }

                /**
                 * Extract the Principal
                 */
                var claimsPrincipal = principal as ClaimsPrincipal;
                if (claimsPrincipal == null)
                {
                    // A null principal, or one that is not a ClaimsPrincipal, is denied before any
                    // repository lookup.
                    return false;
                }

                /**
                 * Retrieve and test the permissions
                 */
                var permissions = pagePermissions(resource, operation);
                bool authorized;
                // wasTested false means the out value is not used, and the method ends in the
                // final deny.
                var wasTested = PermissionTester.Test(claimsPrincipal, permissions, out authorized);
                if (wasTested)
                {
                    return authorized;
                }

                return false;
            }

            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                // Reads permissions exactly as Authorize does, so both methods work on the same
                // operation-filtered set.
                return GetAuthorized(pagePermissions(resource, operation));
            }

            private IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
            {
                // Entries with Grant false are dropped, not used to remove users, so the list can
                // include people another entry denies.
                var authorized = permissions.Where(permission => permission.Grant)
                    .SelectMany(permission =>
                    {
                        var agent = permission.Agent;

                        if (agent is AuthenticatedAgent || agent is GlobalAgent)
                        {
                            // AuthenticatedAgent and GlobalAgent both map to an unfiltered user
                            // search, meaning every user the auth service returns.
                            return _authService.GetUsers(new UserSearchFilter());
                        }

                        // Retrieve all users having the given role.
                        var roleAgent = agent as RoleAgent;
                        if (roleAgent != null)
                        {
                            // A role agent becomes a Role filter on the same search.
                            return _authService.GetUsers(new UserSearchFilter() { Role = roleAgent.RoleId });
                        }

                        // Retrieve the given user.
                        var userAgent = agent as UserAgent;
                        if (userAgent != null)
                        {
                            // The user agent's id goes into the free-text Term field of the
                            // filter.
                            return _authService.GetUsers(new UserSearchFilter() { Term = userAgent.UserId });
                        }

                        // Retrieve all users associated with the given group.
                        var groupAgent = agent as NorvetraGroupAgent;
                        if (groupAgent != null)
                        {
                            var list = new List<UserSummary>();

                            // Retrieve all users
                            var users = groupAgent.Users.Select(user => new UserSummary()
                            {
                                Email = user.Email,
                                Id = user.UserId,
                                DisplayName = user.DisplayName
                            });

                            list.AddRange(users);

                            // The group's own member list is mapped directly, without calling the
                            // auth service.
                            return list.Distinct().ToList();
                        }

                        // Unrecognized agent types yield an empty sequence, so they add nothing.
                        return Enumerable.Empty<UserSummary>();

                    })
                .Distinct(new UserEqualityComparer());

                // Materializing here performs every auth service lookup before the list is
                // returned.
                return authorized.ToList();
            }

            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                // The repository is queried by resource. The operation is then matched with
                // ordinal string equality in a deferred Where.
                var permissions = _permissionsRepository.ForResource(resource)
                    .Where(p => p.Operation == operation);
                return permissions;
            }

            private bool guard(String resource, string operation)
            {
                return operation == "http://webapps.prirator.com/authorization/operations/indexing/page#overview" || GetPageId(resource) != null;
            }

            protected internal static string GetPageId(string resource)
            {
                var match = Regex.Match(resource, @"http:\/\/webapps\.prirator\.com\/resource\/indexing\/page#(.+)$");
                if (match.Success && match.Groups.Count == 2)
                {
                    return match.Groups[1].Value;
                }
                return null;
            }
        }
    }

}
