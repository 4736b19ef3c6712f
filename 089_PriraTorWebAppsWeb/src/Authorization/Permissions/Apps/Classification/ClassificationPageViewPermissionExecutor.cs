/*
 * Decides whether a principal may view a classification page, and lists the users who could. The
 * executor claims requests whose resource names a page and whose operation is view, and gets an
 * Instance from the injected factory. Instance.Authorize tests the stored view permissions for the
 * resource directly, with no prerequisite check. Instance.Authorized expands the granting
 * permissions into users through the authentication service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Web.Authorization.Permissions.Apps.Classification
{
    internal class ClassificationPageViewPermissionExecutor :
        PermissionExecutorBase<ClassificationPageViewPermissionExecutor.Instance>
    {
        private readonly Func<Instance> _instanceFactory;

        public ClassificationPageViewPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        /// <summary>
        /// A page resource paired with any operation other than view is not handled here.
        /// </summary>
        public override bool Handles(string resource, string operation)
        {
            return isResource(resource) &&
                   operation == "http://webapps.prirator.com/authorization/operations/classification/page#view";
        }

        private static bool isResource(string resource)
        {
            return Instance.GetPageId(resource) != null;
        }

        /// <summary>
        /// Delegates to the injected factory for the Instance and its dependencies.
        /// </summary>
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
            /// Denies on a failed guard or a principal that is not a ClaimsPrincipal. Otherwise the
            /// result comes only from the page's view permissions.
            /// </summary>
            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                if (!guard(resource, operation))
                {
                    return false;
                }

                var cp = principal as System.Security.Claims.ClaimsPrincipal;

                if (cp == null)
                {
                    return false;
                }

                var permissions = pagePermissions(resource, operation);
                bool result;
                // A false return from the tester discards the out value and denies access.
                return PermissionTester.Test(cp, permissions, out result)
                    ? result
                    : false;
            }

            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                return GetAuthorized(pagePermissions(resource, operation));
            }

            /// <summary>
            /// Only grants count, and each agent kind maps to a user query. UserEqualityComparer
            /// removes users reached through more than one grant, and ToList runs all the queries
            /// immediately.
            /// </summary>
            private IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
            {
                var grants = permissions
                    .Where(permission => permission.Grant);

                var users = grants
                    .SelectMany(permission =>
                    {
                        switch (permission.Agent)
                        {
                            case AuthenticatedAgent _:
                            case GlobalAgent _:
                                // Authenticated and global agents cover every user, hence the
                                // empty filter.
                                return _authService.GetUsers(new UserSearchFilter());
                            case RoleAgent role:
                                return _authService.GetUsers(new UserSearchFilter { Role = role.RoleId});
                            case UserAgent user:
                                // A direct grant looks the user up by passing its id as a search
                                // term.
                                return _authService.GetUsers(new UserSearchFilter { Term = user.UserId });
                            // Members come from the agent itself, not from the authentication
                            // service.
                            case NorvetraGroupAgent norvetraGroup:
                                var users = new List<UserSummary>();
                                var norvetraUsers = norvetraGroup.Users.Select(user => new UserSummary
                                {
                                    Email = user.Email,
                                    Id = user.UserId,
                                    DisplayName = user.DisplayName
                                });
                                users.AddRange(norvetraUsers);
                                return users.Distinct().ToList();
                            // Other agent kinds contribute nobody.
                            default:
                                return Enumerable.Empty<UserSummary>();
                        }
                    })
                    .Distinct(new UserEqualityComparer())
                    .ToList();

                return users;
            }

            /// <summary>
            /// Lazily narrows the repository's permissions for this resource to exact operation
            /// matches.
            /// </summary>
            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                return _permissionsRepository.ForResource(resource)
                    .Where(p => p.Operation == operation);
            }

            /// <summary>
            /// Succeeds if either the operation is view or a page id can be extracted from the
            /// resource.
            /// </summary>
            private bool guard(string resource, string operation)
            {
                return operation == "http://webapps.prirator.com/authorization/operations/classification/page#view" ||
                        GetPageId(resource) != null;
            }

            internal protected static string GetPageId(string resource)
            {
                // Captures everything after page# to the end, so a resource ending in
                // page#reports/7 yields "reports/7". A resource that does not match yields null,
                // and a null resource throws in Regex.Match.
                var match = Regex.Match(resource, @"http:\/\/webapps\.prirator\.com\/resource\/classification\/page#(.+)$");
                if (match.Success && match.Groups.Count == 2)
                {
                    return match.Groups[1].Value;
                }
                return null;
            }
        }
    }
}
