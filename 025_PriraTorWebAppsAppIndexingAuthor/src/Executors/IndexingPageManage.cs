/*
 * Decides whether a claims principal may manage an indexing page, and lists the users who are
 * granted that right. The outer executor accepts a request only when the resource carries a page
 * id and the operation is the manage URI, and it gets instances from an injected factory. Each
 * Instance reads the resource's permissions from the repository and keeps those whose operation
 * matches. Authorize passes that set to PermissionTester. Authorized expands the granting entries
 * into users through the authentication service. The static GetPageId is shared by Handles and the
 * instance, so both parse resources the same way.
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

namespace PriraTor.WebApps.App.Indexing.Authorization.Executors
{
    public class IndexingPageManage : PermissionExecutorBase<IndexingPageManage.Instance>
    {
        /// <summary>
        /// createInstance calls this, so every instance the base class asks for is built by the
        /// factory with its own repository and auth service.
        /// </summary>
        private readonly Func<Instance> _instanceFactory;
        public IndexingPageManage(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }
        /// <summary>
        /// Both conditions must hold, and the operation is compared with ordinal, case-sensitive
        /// equality. Example: a resource ending in page#42 with the overview operation returns
        /// false here.
        /// </summary>
        public override bool Handles(string resource, string operation)
        {
            return isResource(resource) && operation == "http://webapps.prirator.com/authorization/operations/indexing/page#manage";
        }
        /// <summary>
        /// A resource counts only if GetPageId extracts a non-null id from it.
        /// </summary>
        private static bool isResource(String resource)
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
            public Instance(IPermissionsRepository permissionsRepository, IAuthenticationService authService)
            {
                _permissionsRepository = permissionsRepository;
                _authService = authService;
            }
            /// <summary>
            /// Returns true only when the permission test reaches a decision and that decision
            /// allows access; every other path denies.
            /// </summary>
            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                /**
                 * Guard clause
                 */
                if(!guard(resource, operation))
                {
                    // Reached only when the operation is not the manage URI and the resource has
                    // no page id. guard passes if either one holds, so it accepts more than
                    // Handles does.
                    return false;
                }

                /**
                 * Extract the Principal
                 */
                var claimsPrincipal = principal as ClaimsPrincipal;
                // PermissionTester works on claims, so a null principal or any other IPrincipal
                // implementation is denied here.
                if(claimsPrincipal == null)
                {
                    return false;
                }

                /**
                 * Retrieve and test the permissions
                 */
                var permissions = pagePermissions(resource, operation);
                bool authorized;
                // When Test returns false, its out value is ignored and control falls through to
                // the final deny.
                var wasTested = PermissionTester.Test(claimsPrincipal, permissions, out authorized);
                if(wasTested)
                {
                    return authorized;
                }

                return false;
            }

            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                // Uses the same operation-filtered permission set that Authorize tests.
                return GetAuthorized(pagePermissions(resource, operation));
            }

            private IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
            {
                // Only permissions with Grant set add users. Non-granting entries are skipped and
                // are not subtracted from the result.
                var authorized = permissions.Where(permission => permission.Grant)
                    .SelectMany(permission =>
                    {
                        var agent = permission.Agent;

                        // An authenticated or global agent stands for everyone, so an empty filter
                        // asks the auth service for all users.
                        if (agent is AuthenticatedAgent || agent is GlobalAgent)
                        {
                            return _authService.GetUsers(new UserSearchFilter());
                        }

                        // Retrieve all users having the given role.
                        var roleAgent = agent as RoleAgent;
                        if (roleAgent != null)
                        {
                            return _authService.GetUsers(new UserSearchFilter() { Role = roleAgent.RoleId });
                        }

                        // Retrieve the given user.
                        var userAgent = agent as UserAgent;
                        if (userAgent != null)
                        {
                            // The user id is passed as a search Term, not as an exact id filter.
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

                            // This Distinct uses UserSummary's default equality. Duplicates across
                            // different permissions are removed later by UserEqualityComparer.
                            return list.Distinct().ToList();
                        }

                        // An agent of any other type contributes no users.
                        return Enumerable.Empty<UserSummary>();

                    })
                .Distinct(new UserEqualityComparer());

                // ToList runs the query now, so the auth service is called once for each granting
                // permission before the method returns.
                return authorized.ToList();
            }

            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                // The Where is deferred, so the operation filter runs again each time the result
                // is enumerated.
                var permissions = _permissionsRepository.ForResource(resource)
                    .Where(p => p.Operation == operation);
                return permissions;
            }

            private bool guard(String resource, string operation)
            {
                return operation == "http://webapps.prirator.com/authorization/operations/indexing/page#manage" || GetPageId(resource) != null;
            }

            /// <summary>
            /// Returns the text after page# when the pattern matches, and null otherwise. Example:
            /// .../resource/indexing/page#42 yields 42, while a resource ending in page# yields
            /// null because .+ needs at least one character. The pattern is anchored only at the
            /// end, and its single capture group makes Groups.Count equal 2 on every match. A null
            /// resource makes Regex.Match throw ArgumentNullException.
            /// </summary>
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
