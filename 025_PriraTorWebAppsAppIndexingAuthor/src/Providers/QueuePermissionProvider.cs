/*
 * Decides who may upload to, view, suspend, close and reopen an indexing queue, and answers the
 * legacy permission provider contract. A resource string is mapped to a queue id through
 * QueueViewPermissionExecutor. The queue is then looked up in the indexing read model, and its
 * type id selects an app page configured with that queue type. Get joins three lazily built
 * sequences (upload entries with fixed administrator grants, manager grants and owner grants) and
 * materialises them together. Maintenance mode skips all of this and passes a fixed list of
 * operations to the shared maintenance helper.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.Legacy;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.App.Indexing.Authorization.Executors;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using System;

namespace PriraTor.WebApps.App.Indexing.Authorization.Providers
{
    /// <summary>
    /// Only resources from which a queue id can be extracted are handled here, as
    /// ProvidesForResource reports. Every grant is built fresh on each Get call from the current
    /// settings and read model.
    /// </summary>
    public class QueuePermissionProvider : ILegacyPermissionProvider
    {
        /// <summary>
        /// Wrapped in Lazy, so settings are loaded on the first .Value access and that instance is
        /// reused for the rest of this provider's life, including group lookups.
        /// </summary>
        readonly Lazy<SettingsModel> _settingsModel;
        /// <summary>
        /// Read model holding the queue instances, whose TypeId links a queue to the page
        /// configuration.
        /// </summary>
        readonly IndexingReadContext _readModel;

        public QueuePermissionProvider(Lazy<SettingsModel> settingsModel, IndexingReadContext readModel)
        {
            _settingsModel = settingsModel;
            _readModel = readModel;
        }

        /// <summary>
        /// A resource counts as this provider's when the executor can extract a queue id from it; a
        /// null id means another provider should answer.
        /// </summary>
        public bool ProvidesForResource(string resource)
        {
            return queueId(resource) != null;
        }

        /// <summary>
        /// Gets the result in stages. Maintenance mode returns early; next the queue instance is
        /// resolved, then its page; then the combined grant list is built. A missing queue or a
        /// missing page both end in an empty sequence rather than an exception.
        /// </summary>
        public IEnumerable<Permission> Get(string resource)
        {
            // The maintenance branch passes the upload, view, close and suspend operations to the
            // shared helper. Reopen is not in that list.
            if (_settingsModel.Value != null && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
            {
                return LegacyPermissionProvider.GetMaintenanceModePermissions(resource, new[]
                {
                    "http://webapps.prirator.com/authorization/operations/indexing/queue#upload",
                    "http://webapps.prirator.com/authorization/operations/indexing/queue#view",
                    IndexingOperations.Queue.Close,
                    IndexingOperations.Queue.Suspend
                });
            }

            // Same extraction as ProvidesForResource, repeated here because Get receives only the
            // raw resource string.
            var id = queueId(resource);

            // The read model is keyed by queue instance id. The page configuration refers to queue
            // types, so the instance must be found first to learn its TypeId.
            var queueType = _readModel.Queues.FirstOrDefault(q => q.Id == id);
            if (queueType == null)
            {
                return Enumerable.Empty<Permission>();
            }

            // Only RIAPage entries are searched. If several pages list the same queue type, the
            // first in AppPages order supplies all the permissions.
            var page = _settingsModel.Value.AppPages
                .OfType<RIAPage>()
                .FirstOrDefault(p => p.Queues.Any(q => q.Id == queueType.TypeId));

            if (page == null)
            {
                return Enumerable.Empty<Permission>();
            }

            // The three sequences are deferred iterators. ToList runs them once, so settings
            // lookups and agent construction happen here and are not repeated by later
            // enumerations.
            var permissions = getPermissions(page, resource)
                .Concat(getManagerPermissions(page, resource))
                .Concat(getOwnerPermissions(page, resource))
                .ToList();

            if (!permissions.Any())
            {
                return getDefaultPermissions(page, resource);
            }

            return permissions;
        }

        /// <summary>
        /// Builds two upload grants: one for the administrator role with no flag argument, and one
        /// for every caller (GlobalAgent) carrying page.AllowUploads as its flag.
        /// </summary>
        private static IEnumerable<Permission> getDefaultPermissions(RIAPage page, string resource)
        {
            return new List<Permission>
            {
                Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                    resource, "http://webapps.prirator.com/authorization/operations/indexing/queue#upload"),
                Permission.Create(new GlobalAgent(),
                    resource, "http://webapps.prirator.com/authorization/operations/indexing/queue#upload",
                    page.AllowUploads)
            };
        }

        /// <summary>
        /// Upload grants come from page.UploadUsers. Each entry's flag is page.AllowUploads
        /// &amp;&amp; permission.Allow; for example, AllowUploads false and Allow true yields
        /// false, so the page-level switch overrides individual entries. Fixed administrator grants
        /// for upload, suspend, close and reopen follow the entries.
        /// </summary>
        private IEnumerable<Permission> getPermissions(RIAPage page, string resource)
        {
            foreach (var permission in page.UploadUsers)
            {
                // The Type string selects the agent kind. A user entry becomes a UserAgent, a role
                // entry a RoleAgent, and a norvetraGroup entry a group agent whose members come
                // from the settings.
                switch (permission.Type)
                {
                    case "user":
                        yield return Permission.Create(new UserAgent(permission.Agent), resource,
                            "http://webapps.prirator.com/authorization/operations/indexing/queue#upload",
                            page.AllowUploads && permission.Allow);
                        break;
                    case "role":
                        yield return Permission.Create(new RoleAgent(permission.Agent), resource,
                            "http://webapps.prirator.com/authorization/operations/indexing/queue#upload",
                            page.AllowUploads && permission.Allow);
                        break;
                    case "norvetraGroup":
                        yield return Permission.Create(getNorvetraGroupAgent(permission.Agent), resource,
                            "http://webapps.prirator.com/authorization/operations/indexing/queue#upload",
                            page.AllowUploads && permission.Allow);
                        break;
                    // Entry types other than user, role and norvetraGroup are ignored silently rather
                    // than rejected.
                    default:
                        continue;
                }
            }

            // The administrator upload grant is emitted whatever UploadUsers contains and carries
            // no AllowUploads flag.
            yield return Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                resource, "http://webapps.prirator.com/authorization/operations/indexing/queue#upload");

            // Anyone may upload only when the page allows uploads and lists no upload entries at all.
            // Adding a single entry removes this open access.
            if (!page.UploadUsers.Any())
            {
                yield return Permission.Create(new GlobalAgent(),
                    resource, "http://webapps.prirator.com/authorization/operations/indexing/queue#upload",
                    page.AllowUploads);
            }

            // Suspend, close and reopen are granted to the administrator role regardless of page
            // settings. The view operation is not among the grants this method yields.
            yield return Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                resource, IndexingOperations.Queue.Suspend);

            yield return Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                resource, IndexingOperations.Queue.Close);

            yield return Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                resource, IndexingOperations.Queue.Reopen);
        }

        /// <summary>
        /// Every Manage-level entry yields five grants: view, suspend, close, reopen and upload.
        /// For example, two managing users and one managing group give 15 permissions. These grants
        /// do not consult page.AllowUploads.
        /// </summary>
        private IEnumerable<Permission> getManagerPermissions(RIAPage page, string resource)
        {
            // Users are matched by user name through UserAgent, while AllowedGroups entries become
            // RoleAgent instances keyed by group name.
            var userMangerPermissions = page.Permissions.AllowedUsers
                .Where(u => u.Permission == PermissionLevel.Manage)
                .Select(p => new Permission[]
                {
                    Permission.Create(new UserAgent(p.UserName), resource,
                        "http://webapps.prirator.com/authorization/operations/indexing/queue#view"),
                    Permission.Create(new UserAgent(p.UserName), resource,
                        IndexingOperations.Queue.Suspend),
                    Permission.Create(new UserAgent(p.UserName), resource,
                        IndexingOperations.Queue.Close),
                    Permission.Create(new UserAgent(p.UserName), resource,
                        IndexingOperations.Queue.Reopen),
                    Permission.Create(new UserAgent(p.UserName), resource,
                        "http://webapps.prirator.com/authorization/operations/indexing/queue#upload")
                })
                .SelectMany(m => m);

            var groupManangerPermissions = page.Permissions.AllowedGroups
                .Where(u => u.Permission == PermissionLevel.Manage)
                .Select(p => new Permission[]
                {
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        "http://webapps.prirator.com/authorization/operations/indexing/queue#view"),
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        IndexingOperations.Queue.Suspend),
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        IndexingOperations.Queue.Close),
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        IndexingOperations.Queue.Reopen),
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        "http://webapps.prirator.com/authorization/operations/indexing/queue#upload")
                })
                .SelectMany(m => m);

            var norvetraGroupManageeermissions = page.Permissions.AllowedNorvetraGroups
                .Where(u => u.Permission == PermissionLevel.Manage)
                .Select(p =>
                {
                    // The group agent is resolved once per entry and shared by its five grants, so
                    // each entry costs only one settings lookup.
                    var groupAgent = getNorvetraGroupAgent(p.GroupId);

                    return new Permission[]
                    {
                        Permission.Create(groupAgent, resource,
                            "http://webapps.prirator.com/authorization/operations/indexing/queue#view"),
                        Permission.Create(groupAgent, resource,
                            IndexingOperations.Queue.Suspend),
                        Permission.Create(groupAgent, resource,
                            IndexingOperations.Queue.Close),
                        Permission.Create(groupAgent, resource,
                            IndexingOperations.Queue.Reopen),
                        Permission.Create(groupAgent, resource,
                            "http://webapps.prirator.com/authorization/operations/indexing/queue#upload"),
                    };
                })
                .SelectMany(m => m);

            // The order is users first, then groups, then the other group kind; within each entry
            // the operations keep the array order.
            return userMangerPermissions.Concat(groupManangerPermissions).Concat(norvetraGroupManageeermissions);
        }

        /// <summary>
        /// Mirrors getManagerPermissions, but selects Owner-level entries. Owners receive the same
        /// five operations, so at present the two levels grant identical access on a queue.
        /// </summary>
        private IEnumerable<Permission> getOwnerPermissions(RIAPage page, string resource)
        {
            var userOwnerPermissions = page.Permissions.AllowedUsers
                .Where(u => u.Permission == PermissionLevel.Owner)
                .Select(p => new Permission[]
                {
                    Permission.Create(new UserAgent(p.UserName), resource,
                        "http://webapps.prirator.com/authorization/operations/indexing/queue#view"),
                    Permission.Create(new UserAgent(p.UserName), resource,
                        IndexingOperations.Queue.Suspend),
                    Permission.Create(new UserAgent(p.UserName), resource,
                        IndexingOperations.Queue.Close),
                    Permission.Create(new UserAgent(p.UserName), resource,
                        IndexingOperations.Queue.Reopen),
                    Permission.Create(new UserAgent(p.UserName), resource,
                        "http://webapps.prirator.com/authorization/operations/indexing/queue#upload")
                })
                .SelectMany(m => m);

            var groupOwnerPermissions = page.Permissions.AllowedGroups
                .Where(u => u.Permission == PermissionLevel.Owner)
                .Select(p => new Permission[]
                {
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        "http://webapps.prirator.com/authorization/operations/indexing/queue#view"),
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        IndexingOperations.Queue.Suspend),
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        IndexingOperations.Queue.Close),
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        IndexingOperations.Queue.Reopen),
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        "http://webapps.prirator.com/authorization/operations/indexing/queue#upload")
                })
                .SelectMany(m => m);

            var norvetraGroupOwnerPermissions = page.Permissions.AllowedNorvetraGroups
                .Where(u => u.Permission == PermissionLevel.Owner)
                .Select(p =>
                {
                    var groupAgent = getNorvetraGroupAgent(p.GroupId);

                    return new Permission[]
                    {
                        Permission.Create(groupAgent, resource,
                            "http://webapps.prirator.com/authorization/operations/indexing/queue#view"),
                        Permission.Create(groupAgent, resource,
                            IndexingOperations.Queue.Suspend),
                        Permission.Create(groupAgent, resource,
                            IndexingOperations.Queue.Close),
                        Permission.Create(groupAgent, resource,
                            IndexingOperations.Queue.Reopen),
                        Permission.Create(groupAgent, resource,
                            "http://webapps.prirator.com/authorization/operations/indexing/queue#upload"),
                    };
                })
                .SelectMany(m => m);


            return userOwnerPermissions.Concat(groupOwnerPermissions).Concat(norvetraGroupOwnerPermissions);
        }
        /// <summary>
        /// Turns a configured group id into an agent that carries the group's member list, each
        /// member copied as id, email and name.
        /// </summary>
        private NorvetraGroupAgent getNorvetraGroupAgent(string groupId)
        {
            // Ids are compared as strings, so groupId must match the exact text form that
            // Id.ToString() produces for the configured group.
            var group = _settingsModel.Value.UserGroupConfiguration.Groups.FirstOrDefault(group => group.Id.ToString() == groupId);

            // An unknown group id still yields an agent, just without Users assigned. The grant is
            // created either way and is not dropped.
            return group == null 
                ? new NorvetraGroupAgent() 
                : new NorvetraGroupAgent()
                {
                    Users = group.Users.Select(y => new NorvetraGroupAgentUser(y.UserId,y.Email,y.Name)).ToList()
                };
        }

        /// <summary>
        /// Returns null when the resource is not a queue resource. Both ProvidesForResource and Get
        /// depend on that null to reject it.
        /// </summary>
        private static Guid? queueId(string resource)
        {
            return QueueViewPermissionExecutor.Instance.GetQueueId(resource);
        }
    }

}
