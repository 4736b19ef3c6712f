/*
 * Decides whether a principal may view an indexing page, and lists which users may. The outer
 * executor claims a request only when the operation is the page-view URI and the resource ends in
 * a page id after "page#". It then builds a fresh Instance from the injected factory for the
 * actual work. Instance.Authorize first tests the caller's own claims against the page's stored
 * permissions. If that grants nothing, it admits an authenticated caller when any profile they
 * manage, or any profile delegated to them, would be authorized. Instance.Authorized expands every
 * granting permission into concrete users.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.App.Indexing.Authorization.Executors
{
    public class IndexingPageViewPermissionExecutor : PermissionExecutorBase<IndexingPageViewPermissionExecutor.Instance>
    {        
        /// <summary>
        /// Supplies a new Instance whenever the base class calls createInstance, so each Instance
        /// gets the repository and services the factory resolves.
        /// </summary>
        private readonly Func<Instance> _instanceFactory;
            
        public IndexingPageViewPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        /// <summary>
        /// True only for resources that yield a page id and for this exact operation string; the ==
        /// comparison is ordinal and case-sensitive.
        /// </summary>
        public override bool Handles(string resource, string operation)
        {
            return isResource(resource) && operation == "http://webapps.prirator.com/authorization/operations/indexing/page#view";
        }

        private static bool isResource(string resource)
        {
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
            private readonly IProfileManagerService _profileManagerService;

            public Instance(IPermissionsRepository permissionsRepository, IAuthenticationService authService, IProfileManagerService profileManagerService)
            {
                _permissionsRepository = permissionsRepository;
                _authService = authService;
                _profileManagerService = profileManagerService;
            }

            /// <summary>
            /// Returns false without consulting permissions when the request is not one this
            /// executor handles or the principal is not a ClaimsPrincipal.
            /// </summary>
            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                if (!guard(resource, operation))
                    return false;

                var claimsPrincipal = principal as ClaimsPrincipal;
                if (claimsPrincipal == null)
                    return false;

                // The Where in pagePermissions is deferred, so the tester and each
                // FilterAuthorized call below enumerate the repository result again.
                var permissions = pagePermissions(resource, operation);

                bool granted;
                // Test reports whether the permissions decided the case and sets granted; only a
                // decided grant returns here. A decided denial and an undecided result both fall
                // through, so a deny aimed at the caller can still be outweighed by the managed or
                // delegated checks below.
                if (PermissionTester.Test(claimsPrincipal, permissions, out granted))
                    if (granted)
                        return granted;

                // Anonymous callers skip both fallbacks and get false.
                if (principal.Identity.IsAuthenticated)
                {
                    IProfile[] subordinates = Array.Empty<IProfile>();
                    // The service flag chooses between direct managed profiles and the whole
                    // managed tree; both lookups use the caller's user id.
                    if (!_profileManagerService.IsRecursivePermissionMode)
                        subordinates = _profileManagerService.GetManagedSummary(principal.GetUserId());
                    else
                        subordinates = _profileManagerService.GetRecursiveManagedSummary(principal.GetUserId());

                    if (subordinates.Any())
                    {
                        // switch to users and test
                        var subordinateUsers = subordinates.Select(user => new UserSummary { Email = user.Email, DisplayName = user.Name, Id = user.IdentityId }).ToList();

                        // Profiles become UserSummary values with IdentityId as Id so
                        // FilterAuthorized can match them against the page permissions; one
                        // authorized subordinate is enough to admit the caller.
                        if (FilterAuthorized(subordinateUsers, permissions).Any()) return true;
                    }

                    // Delegated profiles are checked only after the subordinate check finds
                    // nobody, and in either permission mode.
                    IProfile[] delegated = _profileManagerService.GetDelegatedSummary(principal.GetUserId());
                    if (delegated.Any())
                    {
                        // switch to users and test
                        var delegatedUsers = delegated.Select(user => new UserSummary { Email = user.Email, DisplayName = user.Name, Id = user.IdentityId }).ToList();

                        if (FilterAuthorized(delegatedUsers, permissions).Any()) return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Resource and operation are not validated here, so an unparsable resource yields
            /// whatever the repository returns for it.
            /// </summary>
            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                return GetAuthorized(pagePermissions(resource, operation));
            }

            private IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
            {
                // Only granting permissions contribute users; a deny entry removes nobody from the
                // result. The combined list is de-duplicated with UserEqualityComparer and
                // materialized before it is returned.
                var users = permissions
                    .Where(permission => permission.Grant)
                    .SelectMany(permission =>
                    {
                        var agent = permission.Agent;
                        // Authenticated and global agents expand to a user search whose only
                        // setting is Limit = 0.
                        if (agent is AuthenticatedAgent || agent is GlobalAgent)
                            return _authService.GetUsers(
                                new UserSearchFilter { Limit = 0 });

                        var roleAgent = agent as RoleAgent;
                        if (roleAgent != null)
                            return _authService.GetUsers(
                                new UserSearchFilter { Role = roleAgent.RoleId });

                        // User agents are looked up by passing the agent's user id as the search
                        // term.
                        var userAgent = agent as UserAgent;
                        if (userAgent != null)
                            return _authService.GetUsers(
                                new UserSearchFilter { Term = userAgent.UserId });

                        var norvetraGroupAgent = agent as NorvetraGroupAgent;
                        if (norvetraGroupAgent != null)
                        {
                            // Group members come from the agent's own Users list rather than from
                            // the authentication service.
                            List<UserSummary> groupMembers = new List<UserSummary>();
                            IEnumerable<UserSummary> groupUsers = norvetraGroupAgent.Users.Select(user => new UserSummary { Email = user.Email, Id = user.UserId, DisplayName = user.DisplayName });
                            groupMembers.AddRange(groupUsers);
                            return groupMembers.Distinct().ToList();
                        }

                        // Any other agent kind contributes no users.
                        return Enumerable.Empty<UserSummary>();
                    })
                    .Distinct(new UserEqualityComparer())
                    .ToList();

                return users;
            }

            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                // Keeps only the stored permissions for the resource whose Operation equals the
                // requested operation exactly.
                return _permissionsRepository
                    .ForResource(resource)
                    .Where(p => p.Operation == operation);
            }

            private bool guard(string resource, string operation)
            {
                // Repeats the Handles test so Authorize rejects requests that reach it for another
                // resource or operation.
                return operation == "http://webapps.prirator.com/authorization/operations/indexing/page#view"
                    && GetPageId(resource) != null;
            }

            protected internal static string GetPageId(string resource)
            {
                var match = Regex.Match(resource,
                    @"http:\/\/webapps\.prirator\.com\/resource\/indexing\/page#(.+)$");
                return match.Success && match.Groups.Count == 2 ? match.Groups[1].Value : null;
            }
        }
    }
}
