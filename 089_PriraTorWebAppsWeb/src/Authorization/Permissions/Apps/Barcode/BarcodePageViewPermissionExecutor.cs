/*
 * Decides whether a principal may view a barcode page and lists who may, using permissions read
 * from a permissions repository. The outer executor claims only requests whose operation is the
 * view operation and whose resource yields a page id. It creates a fresh Instance from the
 * injected factory to do the work. Instance narrows the repository's permissions for the resource
 * to the requested operation. It then either tests a principal against them or expands the
 * granting agents into user summaries through the authentication service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Session;

namespace PriraTor.WebApps.Web.Authorization.Permissions.Apps.Barcode
{
    internal class BarcodePageViewPermissionExecutor : PermissionExecutorBase<BarcodePageViewPermissionExecutor.Instance>
    {
        private readonly Func<Instance> _instanceFactory;

        public BarcodePageViewPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        public override bool Handles(string resource, string operation)
        {
            // Both conditions must hold here, unlike guard, which accepts either one.
            return isResource(resource) && operation == "http://webapps.prirator.com/authorization/operations/barcode/page#view";
        }

        private static bool isResource(string resource)
        {
            return Instance.GetPageId(resource) != null;
        }

        protected override Instance createInstance()
        {
            // The factory supplies each Instance together with its repository and authentication
            // service.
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
                // guard passes if the operation is the view operation or the resource has a page
                // id, so a request that meets only one of these still reaches the test.
                if (!guard(resource, operation))
                {
                    return false;
                }

                // Principals that are not claims-based are refused outright.
                var claimsPrincipal = principal as ClaimsPrincipal;
                if (claimsPrincipal == null)
                {
                    return false;
                }

                var permissions = pagePermissions(resource, operation);
                // With PreferGrant, access is allowed only when Test returns true and also marks
                // its result as definitive; any other outcome is a refusal.
                if (PermissionTester.Test(claimsPrincipal, permissions, out var isTestResultDefinitive, TestOptimism.PreferGrant))
                {
                    return isTestResultDefinitive;
                }

                return false;
            }

            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                return GetAuthorized(pagePermissions(resource, operation));
            }

            private IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
            {
                // Only granting entries are used, so a denial does not remove anyone who is
                // reached through another grant.
                var grantedPermissions = permissions.Where(permission => permission.Grant);
                
                // Results from all agents are merged and de-duplicated with UserEqualityComparer,
                // and ToList runs every service call before the method returns.
                var authorizedUsers = grantedPermissions.SelectMany(permission =>
                {
                    switch (permission.Agent)
                    {
                        // Authenticated and global agents both expand to every user returned for
                        // an empty filter.
                        case AuthenticatedAgent _:
                        case GlobalAgent _:
                            return _authService.GetUsers(new UserSearchFilter());
                        case RoleAgent roleAgent:
                            return _authService.GetUsers(new UserSearchFilter { Role = roleAgent.RoleId });
                        case UserAgent userAgent:
                            // A user agent is looked up as a search term, so the result is
                            // whatever the service's term search returns for that id.
                            return _authService.GetUsers(new UserSearchFilter { Term = userAgent.UserId });
                        case NorvetraGroupAgent norvetraGroupAgent:
                        {
                            var result = new List<UserSummary>();

                            // Norvetra group members come from the agent itself, without a call to
                            // the authentication service.
                            var users = norvetraGroupAgent.Users.Select(user => new UserSummary { Email = user.Email, Id = user.UserId, DisplayName = user.DisplayName });
                            result.AddRange(users);

                            return result.Distinct().ToList();
                        }
                        default:
                            return Enumerable.Empty<UserSummary>();
                    }
                }).Distinct(new UserEqualityComparer()).ToList();

                return authorizedUsers;
            }

            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                // Every permission stored for the resource is fetched, then filtered to the
                // requested operation.
                return _permissionsRepository.ForResource(resource)
                    .Where(p => p.Operation == operation);
            }

            private bool guard(string resource, string operation)
            {
                return operation == "http://webapps.prirator.com/authorization/operations/barcode/page#view"
                       || GetPageId(resource) != null;
            }

            protected internal static string GetPageId(string resource)
            {
                var match = Regex.Match(resource, "http:\\/\\/webapps\\.prirator\\.com\\/resource\\/barcode\\/page#(.+)$");
                // A failed match still counts both groups, so Success tells whether the id
                // capture succeeded.
                if (match.Success && match.Groups.Count == 2)
                {
                    return match.Groups[1].Value;
                }
                return null;
            }
        }
    }
}
