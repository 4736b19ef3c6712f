/*
 * Decides whether a principal may upload to a classification page, and lists the users who could.
 * The outer executor claims a request only when the resource names a page and the operation is
 * upload, then gets an Instance from the injected factory. Instance.Authorize first requires the
 * same principal to pass the view check for that page, and only then tests the stored upload
 * permissions. Instance.Authorized turns the granting permissions into concrete users through the
 * authentication service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Contracts.Pages.Classification;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Web.Authorization.Permissions.Apps.Classification
{
    internal class ClassificationPageUploadPermissionExecutor :
        PermissionExecutorBase<ClassificationPageUploadPermissionExecutor.Instance>
    {
        private readonly Func<Instance> _instanceFactory;

        public ClassificationPageUploadPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        /// <summary>
        /// Both tests must hold: a resource ending in page#42 with the upload operation is handled,
        /// but the same resource with the view operation is rejected here.
        /// </summary>
        public override bool Handles(string resource, string operation)
        {
            return isResource(resource) &&
                   operation == "http://webapps.prirator.com/authorization/operations/classification/page#upload";
        }

        private static bool isResource(string resource)
        {
            return Instance.GetPageId(resource) != null;
        }

        /// <summary>
        /// Delegates to the injected factory, so each Instance's repository and services are
        /// whatever the factory resolves.
        /// </summary>
        protected override Instance createInstance()
        {
            return _instanceFactory();
        }

        public class Instance : ExecutorInstanceBase
        {
            private readonly IPermissionsRepository _permissionsRepository;
            private readonly IAuthenticationService _authService;
            private readonly IPermissionsService _permissionService;

            public Instance(IPermissionsRepository permissionsRepository,
                IAuthenticationService authService,
                IPermissionsService permissionService)
            {
                _permissionsRepository = permissionsRepository;
                _authService = authService;
                _permissionService = permissionService;
            }

            /// <summary>
            /// Access is denied on a failed guard, on a principal that is not a ClaimsPrincipal, or
            /// on a failed view check, all before the upload permissions are consulted.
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

                // Upload builds on view: the page id is rebuilt into a classification resource and
                // checked for the view operation through the permission service, so an upload
                // grant without a view right is still refused.
                if (!_permissionService.Authorize(cp,
                    ClassificationResource.ForPage(GetPageId(resource)),
                    "http://webapps.prirator.com/authorization/operations/classification/page#view"))
                {
                    return false;
                }

                var permissions = pagePermissions(resource, operation);
                bool result;
                // When the tester returns false, its out value is ignored and access is denied.
                return PermissionTester.Test(cp, permissions, out result)
                    ? result
                    : false;
            }

            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                return GetAuthorized(pagePermissions(resource, operation));
            }

            /// <summary>
            /// Only granting permissions count, and each agent kind becomes a user query.
            /// UserEqualityComparer then merges users reached through several grants, such as a
            /// role and a direct grant, into one entry. ToList runs every query at this call, not
            /// when the caller enumerates.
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
                            // Authenticated and global agents both stand for everyone, so an empty
                            // filter fetches all users.
                            case AuthenticatedAgent _:
                            case GlobalAgent _:
                                return _authService.GetUsers(new UserSearchFilter());
                            case RoleAgent role:
                                return _authService.GetUsers(new UserSearchFilter { Role = role.RoleId});
                            case UserAgent user:
                                // The user id is passed as a search term, so the result is
                                // whatever the term search returns for it.
                                return _authService.GetUsers(new UserSearchFilter { Term = user.UserId });
                            // Group members are carried on the agent itself and are mapped to
                            // summaries without querying the authentication service.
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
                            default:
                                return Enumerable.Empty<UserSummary>();
                        }
                    })
                    .Distinct(new UserEqualityComparer())
                    .ToList();

                return users;
            }

            /// <summary>
            /// Keeps only exact operation matches. The filter is lazy, so each consumer enumerates
            /// the repository result again.
            /// </summary>
            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                return _permissionsRepository.ForResource(resource)
                    .Where(p => p.Operation == operation);
            }

            /// <summary>
            /// Passes when either the operation is upload or the resource carries a page id.
            /// </summary>
            private bool guard(string resource, string operation)
            {
                return operation == "http://webapps.prirator.com/authorization/operations/classification/page#upload" ||
                       GetPageId(resource) != null;
            }

            /// <summary>
            /// Returns the text after page# up to the end, so a resource ending in page#42 gives
            /// "42". Any other resource gives null, and a null resource makes Regex.Match throw.
            /// </summary>
            internal protected static string GetPageId(string resource)
            {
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
