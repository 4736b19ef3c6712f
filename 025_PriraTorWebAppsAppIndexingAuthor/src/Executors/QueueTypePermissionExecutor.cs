/*
 * Decides whether a principal may perform an operation on an indexing queue type, named by a
 * resource URI that ends in a GUID. The outer executor claims any resource whose GUID parses, and
 * supplies Instance objects through the injected factory via createInstance. Instance first
 * requires view rights on the indexing page that holds the queue type, then checks the permissions
 * stored for that queue type and operation, and finally accepts permissions held by profiles the
 * user manages or that were delegated to them. Authorized lists the page's viewers, narrowed by
 * the same queue-type permissions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.App.Indexing.Authorization.Executors
{
    public class QueueTypePermissionExecutor : PermissionExecutorBase<QueueTypePermissionExecutor.Instance>
    {
        private readonly Func<Instance> _instanceFactory;
        public QueueTypePermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }
        /// <summary>
        /// The operation is ignored here; only the shape of the resource decides whether this
        /// executor is chosen.
        /// </summary>
        public override bool Handles(string resource, string operation)
        {
            return isResource(resource);
        }
        protected override Instance createInstance()
        {
            return _instanceFactory();
        }
        private static bool isResource(string resource)
        {
            return Instance.GetTypeId(resource) != null;
        }



        public class Instance : ExecutorInstanceBase
        {
            private const string PageViewOperation = "http://webapps.prirator.com/authorization/operations/indexing/page#view";
            private const string QueueTypeViewOperation = "http://webapps.prirator.com/authorization/operations/indexing/queueType#view";

            private readonly IPermissionsRepository _permissionsRepository;
            private readonly IPageManagementService _pageManagement;
            private readonly IPermissionsService _permissionService;
            private readonly IProfileManagerService _profileManagerService;

            public Instance(IPermissionsRepository permissionsRepository, IPageManagementService pageManagement, IPermissionsService permissionService, IProfileManagerService profileManagerService)
            {
                _permissionsRepository = permissionsRepository;
                _pageManagement = pageManagement;
                _permissionService = permissionService;
                _profileManagerService = profileManagerService;
            }
            /// <summary>
            /// The steps run in order and any failure returns false, so the page check acts as a
            /// gate before any queue-type permission is consulted.
            /// </summary>
            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                // guard passes the queue-type view operation even when the resource holds no
                // parseable GUID.
                if (!guard(resource, operation))
                    return false;

                if (!(principal is ClaimsPrincipal cp))
                    return false;

                // If no indexing page lists this queue type, getPageResource yields null and that
                // null is what gets checked.
                if (!_permissionService.Authorize(cp, getPageResource(resource), PageViewOperation))
                    return false;

                // Only a successful test with a true result grants at once; a false result or a
                // failed test falls through to the managed and delegated checks.
                if (PermissionTester.Test(cp, getTypePermissions(resource, operation), out bool test))
                {
                    if (test)
                        return test;
                }

                if (principal.Identity.IsAuthenticated)
                {
                    var managedProfiles = Array.Empty<IProfile>();
                     // The recursive mode asks for managed profiles through
                     // GetRecursiveManagedSummary, passing 0 as its second argument, instead of
                     // only the direct summary.
                     if (!_profileManagerService.IsRecursivePermissionMode)
                        managedProfiles = _profileManagerService.GetManagedSummary(principal.GetUserId());
                      else
                        managedProfiles = _profileManagerService.GetRecursiveManagedSummary(principal.GetUserId(), 0);
                    if (managedProfiles.Any())
                    {
                        var managedPermissions = _permissionService.Authorized(resource, operation)
                            .Where(y => managedProfiles.Any(dp => string.Equals(dp.Email, y.Email, StringComparison.InvariantCultureIgnoreCase)));
                        var authorizedPermissions = getTypePermissions(resource, operation);
                        if (FilterAuthorized(managedPermissions, authorizedPermissions).Any())
                            return true;
                    }

                    // The delegated check still runs when managed profiles exist but none of them
                    // matched.
                    var delegatedPermissions = _profileManagerService.GetDelegatedSummary(principal.GetUserId());
                    if (delegatedPermissions.Any())
                    {
                        var delegatedProfiles = _permissionService.Authorized(resource, operation)
                            .Where(y => delegatedPermissions.Any(dp => string.Equals(dp.Email, y.Email, StringComparison.InvariantCultureIgnoreCase)));
                        var authorizedPermissions = getTypePermissions(resource, operation);
                        if (FilterAuthorized(delegatedProfiles, authorizedPermissions).Any())
                            return true;
                    }
                }
                
                // Unauthenticated principals whose explicit permission test did not grant end
                // here.
                return false;
            }
            
            /// <summary>
            /// Starts from everyone who can view the containing page, so users lacking page access
            /// are never listed even if they hold queue-type permissions.
            /// </summary>
            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                var users = _permissionService.Authorized(getPageResource(resource), PageViewOperation).ToList();
                return FilterAuthorized(users, getTypePermissions(resource, operation));
            }

            private string getPageResource(string resource)
            {
                var queueTypeId = GetTypeId(resource);
                var pages = _pageManagement.GetPages().OfType<IIndexingPage>();
                // When several pages list the same queue type, the first one returned by GetPages
                // wins.
                var page = pages.FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == queueTypeId));
                if (page != null)
                    return IndexingResource.ForPage(page.Id);
                return null;
            }
            private IEnumerable<Permission> getTypePermissions(string resource, string operation)
            {
                // The operation must match exactly, with case-sensitive ordinal string equality.
                return _permissionsRepository.ForResource(resource).Where(p => p.Operation == operation);
            }
            
            private bool guard(string resource, string operation)
            {
                if (operation == QueueTypeViewOperation)
                    return true;
                return GetTypeId(resource) != null;
            }
            protected internal static Guid? GetTypeId(string resource)
            {
                // The pattern is anchored only at the end, and everything after '#' is captured;
                // e.g. "...queueType#3f2504e0-4f89-11d3-9a0c-0305e82c3301" yields that GUID.
                Match match = Regex.Match(resource, "http:\\/\\/webapps\\.prirator\\.com\\/resource\\/indexing\\/queueType#(.+)$");
                // When the match fails, the text given to TryParse is empty or null, parsing fails
                // and null is returned.
                if (Guid.TryParse(match.Groups.Count == 2 ? match.Groups[1].Value : null, out var typeId))
                    return typeId;
                return null;
            }
        }
    }
}
