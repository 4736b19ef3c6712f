/*
 * Decides whether a principal may perform the monitoring page "view" operation, and lists the
 * users who may. The outer executor claims a request only when its resource is a monitoring page
 * URI and its operation is the exact view URI, and gets each Instance from the injected factory.
 * The Instance loads the stored permissions for the resource, keeps those for the requested
 * operation, and either tests them against a claims principal or expands the granting ones into
 * user summaries through the authentication service.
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

namespace PriraTor.WebApps.App.Monitoring.Authorization.Executors
{
    public class MonitoringPageViewPermissionExecutor : PermissionExecutorBase<MonitoringPageViewPermissionExecutor.Instance>
    {
        private readonly Func<Instance> _instanceFactory;

        public MonitoringPageViewPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        /// <summary>
        /// Both conditions must hold, so a valid page resource paired with the "#manage" operation
        /// URI is not handled here.
        /// </summary>
        public override bool Handles(string resource, string operation)
        {
            return isResource(resource) &&
                   operation == "http://webapps.prirator.com/authorization/operations/monitoring/page#view";
        }

        private static bool isResource(string resource)
        {
            // Reuses the Instance's parser: a resource counts as a page when at least one
            // character follows "page#".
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
            /// Non-claims principals are denied outright, and when PermissionTester.Test reports no
            /// decision the method also denies, so access is granted only by an explicit true from
            /// the tester.
            /// </summary>
            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                if (!guard(resource, operation))
                    return false;

                var claimsPrincipal = principal as ClaimsPrincipal;
                if (claimsPrincipal == null)
                    return false;

                var permissions = pagePermissions(resource, operation);
                bool result;
                if (PermissionTester.Test(claimsPrincipal, permissions, out result))
                    return result;

                return false;
            }

            /// <summary>
            /// Only permissions with Grant set contribute users; denying entries are dropped before
            /// expansion, not subtracted from the result.
            /// </summary>
            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                return GetAuthorized(pagePermissions(resource, operation));
            }

            private IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
            {
                // A user reached through several grants, such as a role grant and a user grant, is
                // merged by the final Distinct with UserEqualityComparer, and ToList runs all
                // service queries once here.
                return permissions
                    .Where(permission => permission.Grant)
                    .SelectMany(permission =>
                    {
                        // Authenticated and global agents map to an empty filter, which returns
                        // every user; a role agent filters by role id; a user agent passes its
                        // user id as the search term; a group agent's member list is projected
                        // without calling the service; other agent kinds add nobody.
                        switch (permission.Agent)
                        {
                            case AuthenticatedAgent _:
                            case GlobalAgent _:
                                return _authService.GetUsers(new UserSearchFilter());
                            case RoleAgent _:
                                return _authService.GetUsers(new UserSearchFilter
                                {
                                    Role = ((RoleAgent)permission.Agent).RoleId
                                });
                            case UserAgent _:
                                return _authService.GetUsers(new UserSearchFilter
                                {
                                    Term = ((UserAgent)permission.Agent).UserId
                                });
                            case NorvetraGroupAgent _:
                                var result = new List<UserSummary>();
                                var userSummary = ((NorvetraGroupAgent)permission.Agent).Users
                                    .Select(user => new UserSummary
                                    {
                                        Email = user.Email,
                                        Id = user.UserId,
                                        DisplayName = user.DisplayName
                                    });

                                result.AddRange(userSummary);
                                return result.Distinct().ToList();
                            default:
                                return Enumerable.Empty<UserSummary>();
                        }
                    })
                    .Distinct(new UserEqualityComparer())
                    .ToList();
            }

            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                // Operation matching is exact string equality, so permissions stored for other
                // operations on the same page are ignored.
                return _permissionsRepository.ForResource(resource)
                    .Where(p => p.Operation == operation);
            }

            private bool guard(string resource, string operation)
            {
                return operation == "http://webapps.prirator.com/authorization/operations/monitoring/page#view" ||
                       GetPageId(resource) != null;
            }

            protected internal static string GetPageId(string resource)
            {
                var m = Regex.Match(resource, @"http:\/\/webapps\.prirator\.com\/resource\/monitoring\/page#(.+)$");
                if (m.Success && m.Groups.Count == 2)
                    return m.Groups[1].Value;

                return null;
            }
        }
    }
}
