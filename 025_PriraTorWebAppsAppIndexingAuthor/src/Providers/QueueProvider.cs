/*
 * Builds permission lists for two kinds of resource: single queues and queue types. Each provider
 * claims a resource only when its executor can parse an id from the resource string. While the
 * settings report maintenance mode, each provider returns the shared maintenance permission set
 * instead. For a queue, the read model maps the queue id to a type id, and the first RIAPage
 * listing that type supplies the upload users and upload switch, with suspend, close and reopen
 * granted to the administrator role. For a queue type, the matching queue's own entries grant
 * view, everyone gets view when there are none, and administrator view and create are added.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.Legacy;
using PriraTor.WebApps.Indexing.ReadModel;
using System;
using PriraTor.WebApps.App.Indexing.Authorization.Executors;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.App.Indexing.Authorization.Providers
{
    /// <summary>
    /// Upload, suspend, close and reopen permissions for one queue, driven by the page that
    /// configures the queue's type.
    /// </summary>
    public class QueueProvider : ILegacyPermissionProvider
    {
        /// <summary>
        /// Lazy, so settings load on the first Get that reads Value, not when the provider is
        /// built.
        /// </summary>
        private readonly Lazy<SettingsModel> _settingsModel;
        /// <summary>
        /// Supplies the queue rows whose TypeId links a runtime queue to a configured queue type.
        /// </summary>
        private readonly IndexingReadContext _readModel;

        public QueueProvider(Lazy<SettingsModel> settingsModel, IndexingReadContext readModel)
        {
            _settingsModel = settingsModel;
            _readModel = readModel;
        }

        /// <summary>
        /// True only when the executor parses a queue id out of the resource string.
        /// </summary>
        public bool ProvidesForResource(string resource)
        {
            return queueId(resource).HasValue;
        }

        public IEnumerable<Permission> Get(string resource)
        {
            // Maintenance mode short-circuits every other rule, including the lookups below.
            if (_settingsModel.Value != null && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
            {
                return LegacyPermissionProvider.GetMaintenanceModePermissions(resource, IndexingOperations.Queue.Upload,
                    IndexingOperations.Queue.View,
                    IndexingOperations.Queue.Close, IndexingOperations.Queue.Suspend);
            }
            var id = queueId(resource);
            // A queue id with no matching row, or a null id, ends with no permissions at all.
            var queueType = _readModel.Queues.FirstOrDefault(q => q.Id == id);
            if (queueType == null)
            {
                return Enumerable.Empty<Permission>();
            }

            // If several pages list the same queue type, only the first one found is used.
            var page = _settingsModel.Value.AppPages.OfType<RIAPage>()
                .FirstOrDefault(p => p.Queues.Any(q => q.Id == queueType.TypeId));
            if (page == null)
            {
                return Enumerable.Empty<Permission>();
            }
            // ToList runs the iterator once, so Any and the returned list share one pass and group
            // agents are built once.
            var userPermissions = getPermissions(page, resource).ToList();
            return userPermissions.Any() ? userPermissions : getDefaultPermissions(page, resource);
        }

        /// <summary>
        /// Fallback pair: the administrator role may always upload, and everyone may upload only
        /// when page.AllowUploads is set.
        /// </summary>
        private static IEnumerable<Permission> getDefaultPermissions(RIAPage page, string resource)
        {
            return new List<Permission>
            {
                //Grant Permission to Uploaders
                Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                    resource, IndexingOperations.Queue.Upload, true),
                Permission.Create(new GlobalAgent(), resource, IndexingOperations.Queue.Upload, page.AllowUploads)
            };
        }

        /// <summary>
        /// Lazy iterator producing one upload entry per recognised upload user, followed by fixed
        /// administrator entries. An entry is allowed only when both the page switch and the entry
        /// allow it. For example, AllowUploads false with Allow true gives a denial.
        /// </summary>
        private IEnumerable<Permission> getPermissions(RIAPage page, string resource)
        {
            foreach (var permission in page.UploadUsers)
            {
                var type = permission.Type;
                switch (type)
                {
                    // Permission types other than user, role and norvetraGroup are skipped without
                    // producing an entry.
                    case "user":
                        yield return Permission.Create(new UserAgent(permission.Agent),
                            resource, IndexingOperations.Queue.Upload, page.AllowUploads && permission.Allow);
                        break;
                    case "role":
                        yield return Permission.Create(new RoleAgent(permission.Agent),
                            resource, IndexingOperations.Queue.Upload, page.AllowUploads && permission.Allow);
                        break;
                    case "norvetraGroup":
                        yield return Permission.Create(getNorvetraGroupAgent(permission.Agent),
                            resource, IndexingOperations.Queue.Upload, page.AllowUploads && permission.Allow);
                        break;
                }
            }

            // The administrator role may upload even when page.AllowUploads is false.
            yield return Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                    resource, IndexingOperations.Queue.Upload, true);

            // With no configured upload users everyone may upload when page.AllowUploads is set,
            // as with the per-user entries above.
            if (!page.UploadUsers.Any())
            {
                yield return Permission.Create(new GlobalAgent(),
                    resource, IndexingOperations.Queue.Upload, page.AllowUploads);
            }

            //Add Admin permissions.
            yield return Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                    resource, IndexingOperations.Queue.Suspend, true);
            yield return Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                    resource, IndexingOperations.Queue.Close, true);
            yield return Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                    resource, IndexingOperations.Queue.Reopen, true);
        }

        /// <summary>
        /// Resolves a group id from the settings into an agent carrying that group's users. An
        /// unknown id gives an agent from the parameterless constructor, with no users set here.
        /// </summary>
        private NorvetraGroupAgent getNorvetraGroupAgent(string groupId)
        {
            // Id is turned into text and compared with ==, an exact ordinal match, so groupId must
            // use the same text form.
            var group = _settingsModel.Value.UserGroupConfiguration.Groups.FirstOrDefault(group => group.Id.ToString() == groupId);
            if (group == null) return new NorvetraGroupAgent();

            var norvetraGroupAgent = new NorvetraGroupAgent
            {
                Users = group.Users.Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name)).ToList()
            };
            return norvetraGroupAgent;
        }

        /// <summary>
        /// A null result means the resource string is not a queue resource.
        /// </summary>
        private static Guid? queueId(string resource)
        {
            return QueueViewPermissionExecutor.Instance.GetQueueId(resource);
        }
    }

    /// <summary>
    /// View and create permissions for a queue type, taken from the queue definitions on the
    /// settings pages.
    /// </summary>
    public class QueueTypeProvider : ILegacyPermissionProvider
    {
        private readonly Lazy<SettingsModel> _settingsModel;

        public QueueTypeProvider(Lazy<SettingsModel> settingsModel)
        {
            _settingsModel = settingsModel;
        }

        public bool ProvidesForResource(string resource)
        {
            return queueTypeId(resource).HasValue;
        }

        public IEnumerable<Permission> Get(string resource)
        {
            // This maintenance set covers only Create and View for queue types.
            if (_settingsModel.Value != null && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
            {
                return LegacyPermissionProvider.GetMaintenanceModePermissions(resource, IndexingOperations.QueueType.Create,
                    IndexingOperations.QueueType.View);
            }

            var id = queueTypeId(resource);
            // Searches the queues of every RIAPage and takes the first whose Id matches.
            var queue = _settingsModel.Value.AppPages.OfType<RIAPage>()
                .SelectMany(p => p.Queues)
                .FirstOrDefault(q => q.Id == id);
            if (queue == null)
            {
                return Enumerable.Empty<Permission>();
            }
            
            //User defined permissions
            var permissions = getPermissions(queue, resource).ToList();

            //If no user permissions then get defaults
            if (!permissions.Any())
            {
                // Defaults apply only when no entry yields a permission, including when every
                // entry has an unrecognised type.
                permissions = getDefaultPermissions(resource).ToList();
            }
            // Administrator entries are added after the user or default entries. For example, one
            // denied role entry gives three permissions: that denial, then administrator view and
            // administrator create.
            return permissions.Concat(getAdminPermissions(resource));
        }

        private static IEnumerable<Permission> getDefaultPermissions(string resource)
        {
            return new List<Permission>
            {
                Permission.Create(new GlobalAgent(),
                    resource, IndexingOperations.QueueType.View, true)
            };
        }

        /// <summary>
        /// Unlike the queue upload entries, Allow is taken straight from each entry with no
        /// page-level switch. Types other than user, role and norvetraGroup produce nothing.
        /// </summary>
        private IEnumerable<Permission> getPermissions(QueueBase queue, string resource)
        {
            foreach (var permission in queue.Permissions)
            {
                var type = permission.Type;
                switch (type)
                {
                    case "user":
                        yield return Permission.Create(new UserAgent(permission.Agent),
                            resource, IndexingOperations.QueueType.View, permission.Allow);
                        break;
                    case "role":
                        yield return Permission.Create(new RoleAgent(permission.Agent),
                            resource, IndexingOperations.QueueType.View, permission.Allow);
                        break;
                    case "norvetraGroup":
                        yield return Permission.Create(getNorvetraGroupAgent(permission.Agent),
                            resource, IndexingOperations.QueueType.View, permission.Allow);
                        break;
                }
            }
        }

        private NorvetraGroupAgent getNorvetraGroupAgent(string groupId)
        {
            var group = _settingsModel.Value.UserGroupConfiguration.Groups.FirstOrDefault(group => group.Id.ToString() == groupId);
            if (group == null) return new NorvetraGroupAgent();

            var norvetraGroupAgent = new NorvetraGroupAgent
            {
                Users = group.Users.Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name)).ToList()
            };
            return norvetraGroupAgent;
        }

        private static Guid? queueTypeId(string resource)
        {
            // A null result means the resource string does not name a queue type.
            return QueueTypePermissionExecutor.Instance.GetTypeId(resource);
        }

        /// <summary>
        /// Administrator view and create are returned whenever the queue type is found, outside
        /// maintenance mode.
        /// </summary>
        private IEnumerable<Permission> getAdminPermissions(string resource)
        {
            return new[]
            {
                Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                    resource, IndexingOperations.QueueType.View, true),
                Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                    resource, IndexingOperations.QueueType.Create, true)
            };
        }
    }
}
