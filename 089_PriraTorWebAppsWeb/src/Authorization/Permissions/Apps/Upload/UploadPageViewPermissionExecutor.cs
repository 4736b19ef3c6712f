/*
 * Authorizes viewing of upload pages and lists the users who may view one. The outer executor
 * claims a request only when the resource carries an upload page id and the operation is the view
 * operation, and it creates Instance objects through an injected factory. Each Instance loads the
 * stored permissions for the resource, keeps those for the requested operation, and either tests a
 * claims principal against them or expands the granted agents into user summaries through the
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
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Web.Authorization.Permissions.Apps.Upload
{
    internal class UploadPageViewPermissionExecutor :
        PermissionExecutorBase<UploadPageViewPermissionExecutor.Instance>
    {
        private const string ViewOperation = "http://webapps.prirator.com/authorization/operations/upload/page#view";

        private readonly Func<Instance> _instanceFactory;

        public UploadPageViewPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        public override bool Handles(string resource, string operation)
        {
            return isResource(resource) && operation == ViewOperation;
        }

        private static bool isResource(string resource)
        {
            // Uses Instance.GetPageId, so Handles and the instance share one definition of an
            // upload page resource.
            return Instance.GetPageId(resource) != null;
        }

        protected override Instance createInstance()
        {
            return _instanceFactory.Invoke();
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
                // Passes when either the operation is the view operation or the resource yields a
                // page id, so it refuses only when both checks fail.
                if (!guard(resource, operation))
                    return false;

                var claimsPrincipal = principal as System.Security.Claims.ClaimsPrincipal;
                // Principals that are not claims principals are refused before any permission
                // lookup.
                if (claimsPrincipal == null)
                    return false;

                var permissions = pagePermissions(resource, operation);
                bool isAuthorized;
                // Deny optimism is passed; when Test returns false the request is refused whatever
                // isAuthorized holds.
                bool result = PermissionTester.Test(claimsPrincipal, permissions, out isAuthorized, TestOptimism.Deny);
                return result ? isAuthorized : false;
            }

            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                return GetAuthorized(pagePermissions(resource, operation));
            }

            private IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
            {
                // Denials are dropped here, so a user denied directly but granted through a role
                // can still be listed.
                var grantedPerms = permissions.Where(permission => permission.Grant);

                // Users reached through several grants are merged by UserEqualityComparer after
                // flattening, and the list is materialized so the service lookups run once per
                // call rather than on each enumeration.
                var allowedUsers = grantedPerms.SelectMany(permission =>
                {
                    switch (permission.Agent)
                    {
                        case AuthenticatedAgent _:
                        case GlobalAgent _:
                            // Global and authenticated agents expand to every user the service
                            // returns for an empty filter.
                            return _authService.GetUsers(new UserSearchFilter());

                        case RoleAgent roleAgent:
                            return _authService.GetUsers(new UserSearchFilter {Role = roleAgent.RoleId});

                        case UserAgent u:
                            // The user id goes in as a search term, not as an exact id filter.
                            return _authService.GetUsers(new UserSearchFilter {Term = u.UserId});

                        // Group members come from the snapshot stored on the agent, not from the
                        // authentication service.
                        case NorvetraGroupAgent norvetraGroupAgent:
                            var users = new List<UserSummary>();
                            var norvetraGroupUsers = norvetraGroupAgent.Users.Select(user => new UserSummary
                                                                             {
                                                                                 Email = user.Email,
                                                                                 Id = user.UserId,
                                                                                 DisplayName = user.DisplayName
                                                                             });
                            users.AddRange(norvetraGroupUsers);
                            return users.Distinct().ToList();
                    }

                    // Any other agent type contributes no users.
                    return Enumerable.Empty<UserSummary>();
                }).Distinct(new UserEqualityComparer()).ToList();
                return allowedUsers;
            }

            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                var permissions = _permissionsRepository.ForResource(resource);
                // String equality is exact and ordinal, so only permissions for that precise
                // operation take part.
                return permissions.Where(p => p.Operation == operation);
            }

            private bool guard(string resource, string operation)
            {
                return operation == ViewOperation || GetPageId(resource) != null;
            }

            protected internal static string GetPageId(string resource)
            {
                const string pattern = @"http:\/\/webapps\.prirator\.com\/resource\/upload\/page#(.+)$";
                var m = Regex.Match(resource, pattern);
                if (m.Success && m.Groups.Count == 2)
                    return m.Groups[1].Value;
                return null;
            }
        }
    }
}
