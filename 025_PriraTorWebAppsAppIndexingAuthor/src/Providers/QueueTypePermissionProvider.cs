using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.App.Indexing.Authorization.Executors;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Legacy;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;

// ReSharper disable once CheckNamespace
namespace PriraTor.WebApps.App.Indexing.Authorization.Providers
{
    /// <summary>
    /// Builds the view and create permissions for one queue type from the queue's own entries, the
    /// hosting page's managers and owners, a fallback view for everyone, and the administrator
    /// role.
    /// </summary>
    public class QueueTypePermissionProvider : ILegacyPermissionProvider
    {
        /// <summary>
        /// The operation which allows creating items in a queue type.
        /// </summary>
        private const string CreateAction = "http://webapps.prirator.com/authorization/operations/indexing/queueType#create";

        /// <summary>
        /// The operation which allows viewing a queue type.
        /// </summary>
        private const string ViewAction = "http://webapps.prirator.com/authorization/operations/indexing/queueType#view";

        /// <summary>
        /// The administrator role.
        /// </summary>
        private const string AdministratorRole = "http://norvetra.prirator.com.au/security/roles/administrator";

        /// <summary>
        /// The settings model
        /// </summary>
        private readonly Lazy<SettingsModel> _settingsModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="QueueTypePermissionProvider"/> class.
        /// </summary>
        /// <param name="settingsModel">The settings model.</param>
        public QueueTypePermissionProvider(Lazy<SettingsModel> settingsModel)
        {
            _settingsModel = settingsModel;
        }

        /// <summary>
        /// Does this provider fulfill permission requests for the given resource?
        /// </summary>
        public bool ProvidesForResource(string resource)
        {
            // A resource belongs to this provider only when the executor can resolve a queue type
            // id from it.
            return queueTypeId(resource) != null;
        }

        /// <summary>
        /// Gets the instance type permissions.
        /// </summary>
        /// <param name="resource">The resource.</param>
        /// <returns>
        /// A list of all the permissions configured against the instance type which corresponds
        /// to the specified resource.
        /// </returns>
        public IEnumerable<Permission> Get(string resource)
        {
            // In maintenance mode this returns before any queue, manager, owner or administrator
            // rule is read, so only the maintenance permissions apply.
            if (_settingsModel.Value != null && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
                return LegacyPermissionProvider.GetMaintenanceModePermissions(resource, CreateAction, ViewAction);

            var id = queueTypeId(resource);

            // Only the first page holding a queue with this id is used. Managers and owners of any
            // later page holding the same id are ignored.
            var page = _settingsModel.Value.AppPages.OfType<RIAPage>().Where(y => y.Queues.Any(q => q.Id == id)).FirstOrDefault();
            if (page == null)
            {
                return Enumerable.Empty<Permission>();
            }

            // The page was chosen because it holds a queue with this id, so this lookup takes the
            // first such queue on that page.
            var queue = page.Queues.FirstOrDefault(q => q.Id == id);
            if (queue == null)
            {
                return Enumerable.Empty<Permission>();
            }

            var p = getPermissions(queue, resource).ToList();
            // Captured before manager and owner grants are added, so the fallback view for
            // everyone depends only on the queue's own entries. Entries with an unrecognised type
            // are skipped by getPermissions and so do not count. A queue with only such entries
            // still gets the fallback.
            var hasPermissions = p.Any();
            p = (((
                    (p
                    .Concat(getManagerPermissions(page, resource)))
                    .Concat(getOwnerPermissions(page, resource)))
                    ).ToList());

            if (!hasPermissions)
            {
                p = (p.Concat(getDefaultPermissions(resource))).ToList();
            }

            // Administrator view and create are appended on every non-maintenance path that
            // reaches a queue, after all other permissions.
            return p.Concat(getAdminPermissions(resource));
        }

        /// <summary>
        /// Gets the default permissions.
        /// </summary>
        /// <param name="resource">The application resource.</param>
        /// <returns></returns>
        private static IEnumerable<Permission> getDefaultPermissions(string resource)
        {
            // The fallback lets every caller view the queue but never create in it.
            return new List<Permission>
            {
                Permission.Create(new GlobalAgent(), resource, ViewAction, true)
            };
        }

        /// <summary>
        /// Gets the permissions.
        /// </summary>
        /// <param name="queue">The queue type from which to fetch the configured permissions.</param>
        /// <param name="resource">The resource URI.</param>
        /// <returns>
        /// Returns a list of permissions.
        /// </returns>
        private IEnumerable<Permission> getPermissions(QueueBase queue, string resource)
        {
            foreach (var p in queue.Permissions)
            {
                switch (p.Type)
                {
                    case "user":
                        // Queue entries only ever grant or deny view, never create. Allow may be
                        // false, giving an explicit deny for that agent.
                        yield return Permission.Create(new UserAgent(p.Agent), resource, ViewAction, p.Allow);
                        break;
                    case "role":
                        yield return Permission.Create(new RoleAgent(p.Agent), resource, ViewAction, p.Allow);
                        break;
                    // The agent carries the group's member list resolved from the user group
                    // configuration, not a role name.
                    case "norvetraGroup":
                        yield return Permission.Create(getNorvetraGroupAgent(p.Agent), resource, ViewAction, p.Allow);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the NORVETRA group agent.
        /// </summary>
        /// <param name="groupId">The group id of the agent.</param>
        /// <returns></returns>
        private NorvetraGroupAgent getNorvetraGroupAgent(string groupId)
        {
            var userGroup = _settingsModel.Value.UserGroupConfiguration.Groups.FirstOrDefault(
                group => group.Id.ToString() == groupId);
            if (userGroup == null)
            {
                // An unknown group id yields an agent with no users, so the permission applies to
                // no one rather than failing.
                return new NorvetraGroupAgent();
            }

            return new NorvetraGroupAgent
            {
                Users = userGroup.Users.Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name)).ToList()
            };
        }

        /// <summary>
        /// Finds the ID of the queue type with which the specified resource is associated.
        /// </summary>
        /// <param name="resource">The identifier of the resource for which to find the associated ID.</param>
        /// <returns>
        /// Returns the ID.
        /// </returns>
        private static Guid? queueTypeId(string resource)
        {
            return QueueTypePermissionExecutor.Instance.GetTypeId(resource);
        }

        /// <summary>
        /// Gets the manager application permissions
        /// </summary>
        /// <param name="page">The application from which to fetch permissions</param>
        /// <param name="resource">The resource</param>
        /// <returns></returns>
        private IEnumerable<Permission> getManagerPermissions(RIAPage page, string resource)
        {
            // Each manager user entry yields two permissions, create and view, both allowed.
            var useriterate = (page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.Manager).Select(p => new[]
            {
                Permission.Create(new UserAgent(p.UserName), resource, CreateAction, true),
                Permission.Create(new UserAgent(p.UserName), resource, ViewAction, true)
            })).SelectMany(m => m);

            var groupiterate = (page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.Manager).Select(p => new[]
            {
                Permission.Create(new RoleAgent(p.GroupName), resource, CreateAction, true),
                Permission.Create(new RoleAgent(p.GroupName), resource, ViewAction, true)
            })).SelectMany(m => m);

            var ewagroupiterate = (page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Manager).Select(p =>
            {
                // One agent is resolved per group entry and shared by its create and view
                // permissions.
                var agent = getNorvetraGroupAgent(p.GroupId);
                return new[]
                {
                    Permission.Create(agent, resource, CreateAction, true),
                    Permission.Create(agent, resource, ViewAction, true)
                };
            })).SelectMany(m => m);

            return useriterate.Concat(groupiterate).Concat(ewagroupiterate);

        }

        /// <summary>
        /// Gets the owner application permissions
        /// </summary>
        /// <param name="page">The application from which to fetch permissions</param>
        /// <param name="resource">The resource</param>
        /// <returns></returns>
        private IEnumerable<Permission> getOwnerPermissions(RIAPage page, string resource)
        {
            // Owners receive exactly the same create and view rights as managers. The two levels
            // differ only in which entries they select.
            var useriterate = (page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.Owner).Select(p => new[]
            {
                Permission.Create(new UserAgent(p.UserName), resource, CreateAction, true),
                Permission.Create(new UserAgent(p.UserName), resource, ViewAction, true)
            })).SelectMany(m => m);

            var groupiterate = (page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.Owner).Select(p => new[]
            {
                Permission.Create(new RoleAgent(p.GroupName), resource, CreateAction, true),
                Permission.Create(new RoleAgent(p.GroupName), resource, ViewAction, true)
            })).SelectMany(m => m);

            var ewagroupiterate = (page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Owner).Select(p =>
            {
                var agent = getNorvetraGroupAgent(p.GroupId);
                return new[]
                {
                    Permission.Create(agent, resource, CreateAction, true),
                    Permission.Create(agent, resource, ViewAction, true)
                };
            })).SelectMany(m => m);

            return useriterate.Concat(groupiterate).Concat(ewagroupiterate);

        }

        /// <summary>
        /// Gets the administrator permissions
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        private IEnumerable<Permission> getAdminPermissions(string resource)
        {
            return new []
            {
                Permission.Create(
                    new RoleAgent(AdministratorRole), resource,
                    ViewAction, true),
                Permission.Create(
                    new RoleAgent(AdministratorRole), resource,
                    CreateAction, true)
            };
        }
    }
}
