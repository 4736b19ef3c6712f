/*
 * Decides whether a principal may view a coversheet page, and lists the users who are granted that
 * view. The outer executor takes a request only when the resource is a coversheet page URI with a
 * non-empty page id and the operation is the page-view URI. It gets its working Instance objects
 * from an injected factory. Each Instance reads the stored permissions for the resource and keeps
 * those for the requested operation. It then either tests them against the principal's claims or
 * expands the granting ones into user summaries through the authentication service.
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

namespace PriraTor.WebApps.Web.Authorization.Permissions.Apps.Coversheet
{
    class CoversheetPageViewPermissionExecutor : PermissionExecutorBase<CoversheetPageViewPermissionExecutor.Instance>
    {
        /// <summary>
        /// Supplies the Instance used for evaluation, which holds the repository and authentication
        /// service that the outer class does not.
        /// </summary>
        private readonly Func<Instance> _instanceFactory;

        public CoversheetPageViewPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        public override bool Handles(string resource, string operation)
        {
            // Both conditions must hold, so a page URI with any other operation, or the view
            // operation on a non-page resource, is not handled here.
            return isResource(resource) && operation == "http://webapps.prirator.com/authorization/operations/coversheet/page#view";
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

            public Instance(IPermissionsRepository permissionsRepository, IAuthenticationService authService)
            {
                _permissionsRepository = permissionsRepository;
                _authService = authService;
            }

            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                if (!guard(resource, operation))
                {
                    return false;
                }

                // Only a ClaimsPrincipal can be tested, because PermissionTester.Test takes
                // claims; any other IPrincipal is denied.
                var claims = principal as ClaimsPrincipal;
                if (claims == null)
                {
                    return false;
                }

                IEnumerable<IPermission> permissions = pagePermissions(resource, operation);
                bool isAuthorized;
                // The out value is used only when Test returns true; a false return ends in denial
                // whatever isAuthorized holds, so the default outcome is deny.
                if (PermissionTester.Test(claims, permissions, out isAuthorized))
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
                // Only granting permissions are expanded, so a deny entry never removes a user
                // that some grant adds. The final Distinct with UserEqualityComparer merges users
                // reached through several agents.
                var users = permissions.Where(permission => permission.Grant).SelectMany(permission =>
                {
                    switch (permission.Agent)
                    {
                        // Authenticated and global agents both resolve to a query with an empty
                        // UserSearchFilter.
                        case AuthenticatedAgent _:
                        case GlobalAgent _:
                            return _authService.GetUsers(new UserSearchFilter());
                        case RoleAgent roleAgent:
                            return _authService.GetUsers(new UserSearchFilter {Role = roleAgent.RoleId});
                        case UserAgent userAgent:
                            return _authService.GetUsers(new UserSearchFilter {Term = userAgent.UserId});
                        case NorvetraGroupAgent norvetraGroupAgent:
                            var resultUsers = new List<UserSummary>();
                            // Group members travel on the agent itself and become summaries here
                            // without a call to the authentication service.
                            var norvetraUsers = norvetraGroupAgent.Users.Select(user => new UserSummary
                            {
                                Email = user.Email,
                                Id = user.UserId,
                                DisplayName = user.DisplayName
                            });
                            resultUsers.AddRange(norvetraUsers);
                            return resultUsers.Distinct().ToList();
                        default:
                            return Enumerable.Empty<UserSummary>();
                    }
                }).Distinct(new UserEqualityComparer()).ToList();
                return users;
            }

            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                // Matches the operation by exact string equality; Authorize and Authorized both go
                // through this, so they work from the same permission set.
                return _permissionsRepository.ForResource(resource).Where(p => p.Operation == operation);
            }

            private bool guard(string resource, string operation)
            {
                return operation == "http://webapps.prirator.com/authorization/operations/coversheet/page#view" || GetPageId(resource) != null;
            }

            protected internal static string GetPageId(string resource)
            {
                // Captures everything after 'page#', so '.../resource/coversheet/page#intro'
                // returns 'intro'. The pattern is anchored only at the end, and '.+' needs at
                // least one character, so a URI ending in 'page#' yields null.
                var match = Regex.Match(resource, @"http:\/\/webapps\.prirator\.com\/resource\/coversheet\/page#(.+)$");

                if (match.Success && match.Groups.Count == 2)
                {
                    return match.Groups[1].Value;
                }

                return null;
            }
        }
    }
}
