/*
 * Decides whether a principal may view one indexing queue, and lists the users who may. A queue
 * Guid is parsed from the resource string, and the queue's type is read from the indexing read
 * model. The caller must first hold view permission on that queue type through the permissions
 * service. Rules are then built lazily from the queue type's kind (a personal owner or
 * shared-queue entries), the manage and own grants on the hosting app page, and a closing
 * administrator role rule. Authorize tests the principal against those rules and, failing that,
 * accepts when any managed or delegated user passes them; Authorized filters queue-type viewers by
 * the same rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Util;
using Microsoft.EntityFrameworkCore;
using SharedPermission = PriraTor.WebApps.Administration.Infrastructure.Models.Shared.Permission;

namespace PriraTor.WebApps.App.Indexing.Authorization.Executors
{
    /// <summary>
    /// Claims only the queue view operation on resources that carry a queue Guid; the checking work
    /// lives in the nested Instance.
    /// </summary>
    public class QueueViewPermissionExecutor : PermissionExecutorBase<QueueViewPermissionExecutor.Instance>
    {
        /// <summary>
        /// Called by createInstance each time an Instance is needed, so the Instance's services
        /// come from whoever supplies the factory.
        /// </summary>
        private readonly Func<Instance> _instanceFactory;

        public QueueViewPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        /// <summary>
        /// Both conditions must hold: a queue resource paired with the queue type view operation is
        /// not handled here.
        /// </summary>
        public override bool Handles(string resource, string operation)
        {
            return isResource(resource) &&
                   operation == "http://webapps.prirator.com/authorization/operations/indexing/queue#view";
        }

        /// <summary>
        /// True only when GetQueueId parses a Guid from the text; no database lookup is made, so a
        /// handled resource may still name a queue that does not exist.
        /// </summary>
        private static bool isResource(string resource)
        {
            var queueId = Instance.GetQueueId(resource);

            return queueId.HasValue;
        }

        protected override Instance createInstance()
        {
            return _instanceFactory();
        }

        public class Instance : ExecutorInstanceBase
        {
            private readonly IPermissionsService _permissionsService;
            private readonly IndexingReadContext _indexingContext;
            private readonly IPageManagementService _pageManagement;
            private readonly SettingsManager _settings;
            private readonly IProfileManagerService _profileManagerService;
            private readonly IAuthenticationService _authService;

            public Instance(IPermissionsService permissionsService, IndexingReadContext indexingContext, IPageManagementService pageManagement, SettingsManager settings, IProfileManagerService profileManagerService, IAuthenticationService authService)
            {
                _permissionsService = permissionsService;
                _indexingContext = indexingContext;
                _pageManagement = pageManagement;
                _settings = settings;
                _profileManagerService = profileManagerService;
                _authService = authService;
            }

            public override bool Authorize(System.Security.Principal.IPrincipal principal, string resource, string operation)
            {
                if (!guard(resource, operation))
                {
                    return false;
                }

                // PermissionTester works on claims, so a principal of any other type is refused.
                var claimsPrincipal = principal as ClaimsPrincipal;

                if (claimsPrincipal == null)
                {
                    return false;
                }

                // Need to have queue type view permission to have queue view permission
                if (!_permissionsService.Authorize(
                    principal, 
                    getQueueTypeResource(resource), 
                    "http://webapps.prirator.com/authorization/operations/indexing/queueType#view"))
                {
                    return false;
                }

                // This is a lazy iterator: the tester and each FilterAuthorized call below
                // enumerate it again, rerunning the queue reads and page scans each time.
                var permissions = getQueueTypePermissions(resource, operation);

                bool result;
                // Optimistic test: only a decided true returns at once. A decided false or no
                // decision falls through to the managed and delegated checks, so a principal's own
                // denial can still be outweighed by a managed user's access.
                if (PermissionTester.Test(claimsPrincipal, permissions, out result, TestOptimism.Optimistic))
                {
                    if (result)
                    {
                        return result;
                    }
                }

                // Anonymous principals get no second chance and end at false.
                if (principal.Identity.IsAuthenticated)
                {
                    IProfile[] usersManaged = Array.Empty<IProfile>();

                    // The service's mode picks between direct reports only and the recursive
                    // summary of everyone beneath the user.
                    if (!_profileManagerService.IsRecursivePermissionMode)
                    {
                        usersManaged = _profileManagerService.GetManagedSummary(IdentityHelper.GetUserId(principal));
                    }
                    else
                    {
                        usersManaged = _profileManagerService.GetRecursiveManagedSummary(IdentityHelper.GetUserId(principal));
                    }

                    if (usersManaged.Any())
                    {
                        // Profiles are turned into UserSummary records so FilterAuthorized can
                        // test them against the same rules as the principal.
                        var users = usersManaged.Select(user => new UserSummary
                        {
                            Email = user.Email,
                            DisplayName = user.Name,
                            Id = user.IdentityId
                        }).ToList();

                        // One authorized managed user is enough to grant view to the manager.
                        if (FilterAuthorized(users, permissions).Any())
                        {
                            return true;
                        }
                    }

                    // Checked even when managed users exist but none passed.
                    var delegatedByUsers = _profileManagerService.GetDelegatedSummary(IdentityHelper.GetUserId(principal));

                    if (delegatedByUsers.Any())
                    {
                        var users = delegatedByUsers.Select(user => new UserSummary
                        {
                            Email = user.Email,
                            DisplayName = user.Name,
                            Id = user.IdentityId
                        }).ToList();

                        if (FilterAuthorized(users, permissions).Any())
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Starts from the users who can view the queue type, matching Authorize's first gate,
            /// then keeps those who pass the queue rules; ToList fixes that list once.
            /// </summary>
            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                var queueTypeUsers = _permissionsService
                    .Authorized(
                        getQueueTypeResource(resource),
                        "http://webapps.prirator.com/authorization/operations/indexing/queueType#view")
                    .ToList();
                var queueTypePermissions = getQueueTypePermissions(resource, operation);

                return FilterAuthorized(queueTypeUsers, queueTypePermissions);
            }

            private IEnumerable<IPermission> getQueueTypePermissions(string resource, string operation)
            {
                // The resource is parsed twice and the queue row read twice, once for the type id
                // and once for the name. Example: a queue named "JSmith" of a personal type yields
                // a user rule for "jsmith".
                var queueTypeId = getQueueTypeId(GetQueueId(resource));
                var queueName = getQueueName(GetQueueId(resource));

                var queueType =
                    _pageManagement.GetPages()
                        .OfType<IIndexingPage>()
                        .SelectMany(p => p.QueueTypes)
                        .FirstOrDefault(t => t.Id == queueTypeId);

                // A personal queue is owned by the user whose name matches the queue's lower-cased
                // name. An unknown queue type adds no owner or shared rule, only the manager, owner
                // and administrator rules; a missing one (null) only the administrator rule.
                if (queueType is PersonalQueueType)
                {
                    yield return getOwnPermission(resource, operation, queueName);
                } else if (queueType is SharedQueueType shared)
                {
                    foreach (var permission in getSharedPermissions(resource, operation, shared))
                    {
                        yield return permission;
                    }
                }

                foreach (var permission in getManagerPermission(resource, operation, queueType))
                {
                    yield return permission;
                }

                foreach (var permission in getOwnerPermission(resource, operation, queueType))
                {
                    yield return permission;
                }

                // Failover
                yield return Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"), resource, operation, true);
            }

            /// <summary>
            /// Shared rules come from cached app settings in three steps: the indexing page holding
            /// the queue type, then the RIAPage with the same Id, then that page's queue entry
            /// whose Id equals the queue type id.
            /// </summary>
            private IEnumerable<IPermission> getSharedPermissions(
                string resource,
                string operation,
                SharedQueueType shared)
            {
                var page = _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == shared.Id));

                // A missing link at any step yields no shared rules, leaving only the manager,
                // owner and administrator rules.
                if (page == null)
                {
                    return Enumerable.Empty<IPermission>();
                }

                var appPage = _settings.Cached.AppPages.OfType<RIAPage>().FirstOrDefault(p => p.Id == page.Id);

                if (appPage == null)
                {
                    return Enumerable.Empty<IPermission>();
                }

                var queue = appPage.Queues.FirstOrDefault(q => q.Id == shared.Id);

                if (queue == null)
                {
                    return Enumerable.Empty<IPermission>();
                }

                var permissions = queue.Permissions;

                // A shared queue with no configured entries is open to everyone: a single allow
                // rule for the global agent.
                if (!permissions.Any())
                {
                    return new IPermission[]
                    {
                        Permission.Create(new GlobalAgent(), resource, operation, true)
                    };
                }

                // Lazy; each configured entry becomes one rule that keeps its Allow flag, so a
                // deny entry maps to a deny rule.
                return permissions.Select(arg => mapPermission(arg, resource, operation));
            }

            /// <summary>
            /// "user" and "profile" both become user agents keyed by the Agent text, "role" becomes
            /// a role agent, and "norvetraGroup" becomes a group agent filled from the cached group
            /// list.
            /// </summary>
            private IPermission mapPermission(SharedPermission arg, string resource, string operation)
            {
                IAgent agent = null;

                switch (arg.Type)
                {
                    case "user":
                        agent = new UserAgent(arg.Agent);
                        break;
                    case "profile":
                        agent = new UserAgent(arg.Agent);
                        break;
                    case "role":
                        agent = new RoleAgent(arg.Agent);
                        break;
                    case "norvetraGroup":
                        agent = getNorvetraGroupAgent(arg.Agent);
                        break;
                }

                return Permission.Create(agent, resource, operation, arg.Allow);
            }

            private NorvetraGroupAgent getNorvetraGroupAgent(string groupId)
            {
                // Compares against the group Id's default string form, so the stored id must match
                // Guid.ToString output, which is lower-case hex with hyphens; an upper-case id
                // string would find nothing.
                var group = _settings.Cached.UserGroupConfiguration.Groups.FirstOrDefault(group => group.Id.ToString() == groupId);

                if (group == null)
                {
                    // For an unknown group id, the agent is created without setting its user list.
                    return new NorvetraGroupAgent();
                }
                return new NorvetraGroupAgent
                {
                    Users = group.Users.Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name))
                        .ToList()
                };
            }

            /// <summary>
            /// Manage-level grants on the app page hosting the queue type become allow rules: users
            /// by user name, groups as roles by group name, and Norvetra groups through the cached
            /// group list.
            /// </summary>
            private IEnumerable<IPermission> getManagerPermission(
                string resource,
                string operation,
                IQueueType queue)
            {
                // With a null queue type, queue?.Id is null, no page matches, and the result is
                // empty.
                var page = _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == queue?.Id));

                if (page == null)
                {
                    return Enumerable.Empty<IPermission>();
                }

                // Here the app page is found by its UrlName equal to the indexing page Id.
                var appPage = _settings.Cached.AppPages.OfType<RIAPage>().FirstOrDefault(p => p.UrlName == page.Id);

                if (appPage == null)
                {
                    return Enumerable.Empty<IPermission>();
                }

                var users = appPage.Permissions
                    .AllowedUsers.Where(u => u.Permission == PermissionLevel.Manage)
                    .Select(u => Permission.Create(new UserAgent(u.UserName), resource, operation, true));

                var groups = appPage.Permissions
                    .AllowedGroups.Where(u => u.Permission == PermissionLevel.Manage)
                    .Select(g => Permission.Create(new RoleAgent(g.GroupName), resource, operation, true));

                var norvetraGroups = appPage.Permissions
                    .AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Manage)
                    .Select(g =>
                        Permission.Create(getNorvetraGroupAgent(g.GroupId), resource, operation, true));

                // Joins three lazy sequences in the order users, groups, Norvetra groups; nothing
                // is evaluated until the caller enumerates.
                return new[] { users, groups, norvetraGroups }.SelectMany(p => p);
            }

            /// <summary>
            /// Same lookup as getManagerPermission but keeps Own-level grants, so page owners may
            /// view every queue of that type.
            /// </summary>
            private IEnumerable<IPermission> getOwnerPermission(
                string resource,
                string operation,
                IQueueType queue)
            {
                var page = _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == queue?.Id));

                if (page == null)
                {
                    return Enumerable.Empty<IPermission>();
                }

                var appPage = _settings.Cached.AppPages.OfType<RIAPage>().FirstOrDefault(p => p.UrlName == page.Id);

                if (appPage == null)
                {
                    return Enumerable.Empty<IPermission>();
                }

                var users = appPage.Permissions
                    .AllowedUsers.Where(u => u.Permission == PermissionLevel.Own)
                    .Select(u => Permission.Create(new UserAgent(u.UserName), resource, operation, true));

                var groups = appPage.Permissions
                    .AllowedGroups.Where(u => u.Permission == PermissionLevel.Own)
                    .Select(g => Permission.Create(new RoleAgent(g.GroupName), resource, operation, true));

                var norvetraGroups = appPage.Permissions
                    .AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Own)
                    .Select(g =>
                        Permission.Create(getNorvetraGroupAgent(g.GroupId), resource, operation, true));

                return new[] { users, groups, norvetraGroups }.SelectMany(p => p);
            }

            /// <summary>
            /// The queue's own user is named by the queue name passed in, which getQueueName has
            /// already lower-cased.
            /// </summary>
            private static Permission getOwnPermission(
                string resource,
                string operation,
                string queueName)
            {
                return Permission.Create(new UserAgent(queueName), resource, operation, true);
            }

            /// <summary>
            /// Turns a queue resource into its queue type resource for the first gate in both
            /// Authorize and Authorized.
            /// </summary>
            private string getQueueTypeResource(string resource)
            {
                var queueId = GetQueueId(resource);
                var queueTypeId = getQueueTypeId(queueId);

                if (queueTypeId.HasValue)
                {
                    return IndexingResource.ForQueueType(queueTypeId.Value);
                }

                // Should never happen
                return null;
            }

            private Guid? getQueueTypeId(Guid? queueId)
            {
                Guid? queueTypeId = null;

                // Reads only the queue's TypeId without change tracking and blocks on the async
                // query; the result is null when no queue row matches.
                queueTypeId = _indexingContext.Queues.AsNoTracking().Where(y => y.Id == queueId).Select(y => y.TypeId)
                    .FirstOrDefaultAsync().Result;

                return queueTypeId;
            }

            private string getQueueName(Guid? queueId)
            {
                string queueName = null;

                // Same untracked, blocking read as getQueueTypeId, but for the queue's Name.
                queueName = _indexingContext.Queues.AsNoTracking().Where(y => y.Id == queueId).Select(y => y.Name).FirstOrDefaultAsync().Result;

                // Lower-cased with the invariant culture so the owner name compares the same on
                // any server culture; a null name stays null.
                return queueName?.ToLowerInvariant();
            }

            /// <summary>
            /// The page view operation passes without a queue id; any other operation needs a
            /// resource that parses to one.
            /// </summary>
            private bool guard(string resource, string operation)
            {
                if (operation == "http://webapps.prirator.com/authorization/operations/indexing/page#view")
                {
                    return true;
                }
                var queueId = GetQueueId(resource);

                return queueId.HasValue;
            }

            protected internal static Guid? GetQueueId(string resource)
            {
                // Captures all text after "queue#" up to the end. The pattern has no start anchor,
                // so the prefix may follow other text.
                var data = Regex.Match(resource, @"http:\/\/webapps\.prirator\.com\/resource\/indexing\/queue#(.+)$");

                // Only text that parses as a Guid is returned. For example, "queue#abc" or an
                // empty capture gives null.
                if (Guid.TryParse(data.Groups.Count == 2 ? data.Groups[1].Value : null, out var queueId))
                {
                    return queueId;
                }

                return null;
            }
        }
    }
}
