/*
 * Decides whether a claims principal may search an indexing page, and lists who is granted that
 * right. Handles accepts a resource with a parseable page id only with the exact search operation
 * URI, and instances come from an injected factory. Authorize first tests the caller's own claims
 * against the operation-filtered permissions. If that does not allow access, it tries the caller's
 * relationships from the profile manager service. The caller is also allowed when a profile they
 * manage, or one delegated to them, survives FilterAuthorized against the same permissions.
 * Authorized lists users from granting entries only and ignores those relationships.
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
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;

namespace PriraTor.WebApps.App.Indexing.Authorization.Executors
{
    public class IndexingPageSearchPermissionExecutor : PermissionExecutorBase<IndexingPageSearchPermissionExecutor.Instance>
    {
        /// <summary>
        /// createInstance delegates to this factory, so every instance gets the repository, auth
        /// service and profile manager from wherever the factory is configured.
        /// </summary>
        private readonly Func<Instance> _instanceFactory;
        public IndexingPageSearchPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }
        /// <summary>
        /// Both a page id and an ordinal match on the search URI are required.
        /// </summary>
        public override bool Handles(string resource, string operation)
        {
            return isResource(resource) && operation == "http://webapps.prirator.com/authorization/operations/indexing/page#search";
        }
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
            private readonly IProfileManagerService _profileManagerService;

            public Instance(IPermissionsRepository permissionsRepository, IAuthenticationService authService, IProfileManagerService profileManagerService)
            {
                _permissionsRepository = permissionsRepository;
                _authService = authService;
                _profileManagerService = profileManagerService;
            }
            /// <summary>
            /// Allowed if the caller's own permission test allows. Otherwise allowed if the caller
            /// is authenticated and any managed or delegated profile passes FilterAuthorized.
            /// Anything else denies.
            /// </summary>
            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                /**
                 * Guard clause
                 */
                if(!guard(resource, operation))
                {
                    // guard fails only when the operation is not the search URI and the resource
                    // has no page id.
                    return false;
                }

                /**
                 * Extract the Principal
                 */
                var claimsPrincipal = principal as ClaimsPrincipal;
                if(claimsPrincipal == null)
                {
                    // A null principal, or one that is not a ClaimsPrincipal, is denied before any
                    // lookups, and before the fallback too.
                    return false;
                }

                /**
                 * Retrieve and test the permissions
                 */
                var permissions = pagePermissions(resource, operation);
                bool authorized;
                var wasTested = PermissionTester.Test(claimsPrincipal, permissions, out authorized);
                if(wasTested)
                {
                    // A test that decides to deny does not return here. Control still reaches the
                    // managed and delegated checks, so a user-level denial can be followed by a
                    // grant through a managed or delegated profile.
                    if (authorized == true)
                    {
                        return authorized;
                    }
                }

                // Only authenticated callers get the relationship fallback. An anonymous caller
                // whose own test did not allow is denied at the end.
                if (principal.Identity.IsAuthenticated)
                {
                    IProfile[] managed = Array.Empty<IProfile>();

                    // IsRecursivePermissionMode chooses between the plain managed summary and the
                    // recursive one. Both are looked up by the caller's user id.
                    if (!_profileManagerService.IsRecursivePermissionMode)
                    {
                        managed = _profileManagerService.GetManagedSummary(IdentityHelper.GetUserId(principal));
                    }
                    else
                    {
                        managed = _profileManagerService.GetRecursiveManagedSummary(IdentityHelper.GetUserId(principal));
                    }


                    if (managed.Any())
                    {
                        // Each profile becomes a UserSummary with IdentityId as the Id, its Name
                        // as the DisplayName, and its Email.
                        var authorizedManageUsers = managed.Select(user => new UserSummary()
                        {
                            Email = user.Email,
                            DisplayName = user.Name,
                            Id = user.IdentityId
                        }).ToList();

                        // Any managed profile that FilterAuthorized keeps is enough. Example:
                        // managing three profiles, one of which the permissions cover, returns
                        // true.
                        bool isAuthorized = this.FilterAuthorized(authorizedManageUsers, permissions).Any();
                        if (isAuthorized)
                        {
                            return true;
                        }
                    }

                    // Delegated profiles are checked only after the managed check has not allowed
                    // access, and they are always looked up by the caller's id, whatever the
                    // recursive mode.
                    var delegated = _profileManagerService.GetDelegatedSummary(IdentityHelper.GetUserId(principal));
                    if (delegated.Any())
                    {
                        var authorizeDelegateUsers = delegated.Select(user => new UserSummary()
                        {
                            Email = user.Email,
                            DisplayName = user.Name,
                            Id = user.IdentityId
                        }).ToList();

                        // Uses the same rule as the managed check: one kept delegated profile
                        // allows access.
                        bool isAuthorized = this.FilterAuthorized(authorizeDelegateUsers, permissions).Any();
                        if (isAuthorized)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                // Lists users from the permission entries alone. Managers and delegates who would
                // pass Authorize through the fallback are not added.
                return GetAuthorized(pagePermissions(resource, operation));
            }

            private IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
            {
                // Only permissions with Grant set are expanded into users. Other entries are
                // skipped, not subtracted.
                var authorized = permissions.Where(permission => permission.Grant)
                    .SelectMany(permission =>
                    {
                        var agent = permission.Agent;

                        if (agent is AuthenticatedAgent || agent is GlobalAgent)
                        {
                            // AuthenticatedAgent and GlobalAgent both request every user, using an
                            // empty search filter.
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
                            // The user id is sent as a search Term rather than an exact id.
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

                            // Members come straight from the group agent. This Distinct uses
                            // default UserSummary equality, and the outer comparer removes
                            // duplicates across permissions.
                            return list.Distinct().ToList();
                        }

                        // Any other agent type contributes no users.
                        return Enumerable.Empty<UserSummary>();

                    })
                .Distinct(new UserEqualityComparer());

                // ToList forces all auth service lookups to run now.
                return authorized.ToList();
            }

            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                // Permissions are read per resource and then narrowed to the requested operation
                // by ordinal equality.
                var permissions = _permissionsRepository.ForResource(resource)
                    .Where(p => p.Operation == operation);
                return permissions;
            }

            private bool guard(String resource, string operation)
            {
                return operation == "http://webapps.prirator.com/authorization/operations/indexing/page#search" || GetPageId(resource) != null;
            }

            protected internal static string GetPageId(string resource)
            {
                // Example: .../resource/indexing/page#7 yields 7. The match is anchored only at
                // the end, and .+ needs at least one character after page#, so a bare page# yields
                // null.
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
