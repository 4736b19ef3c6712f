/*
 * Builds the access rules for monitoring pages, expressed as view and manage operations, from the
 * page permission entries held in lazily loaded settings. Get first short-circuits to
 * maintenance-mode permissions, then resolves the page id from the resource and finds the matching
 * MTFPage. It then builds the permission list in a fixed order: explicit denials and view grants
 * (or a global view grant when there are none), the administrator role, then manager and owner
 * entries. All helpers read the same cached SettingsModel, and NORVETRA group entries are resolved
 * to their member users through the settings' user group configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Legacy;
using PriraTor.WebApps.App.Monitoring.Authorization.Executors;

namespace PriraTor.WebApps.Monitoring.Authorization.Providers
{
    /// <summary>
    /// Answers for a resource only when the monitoring page view executor can extract a page id
    /// from it; Get relies on the same extraction.
    /// </summary>
    internal class MonitoringPagePermissionProvider : ILegacyPermissionProvider
    {
        /// <summary>
        /// Lazy defers loading the settings until Get first touches Value, and every later read in
        /// this instance reuses that one cached model.
        /// </summary>
        private readonly Lazy<SettingsModel> _settingsModel;

        public MonitoringPagePermissionProvider(Lazy<SettingsModel> settingsModel)
        {
            _settingsModel = settingsModel;
        }

        /// <summary>
        /// ProvidesForResource and Get share pageId, so a resource accepted here always yields a
        /// non-null id in Get.
        /// </summary>
        public bool ProvidesForResource(string resource)
        {
            return pageId(resource) != null;
        }

        public IEnumerable<Permission> Get(string resource)
        {
            // The null check only guards the maintenance test; when maintenance mode is on, page
            // entries, admin and owner rules are all skipped and both operations go through the
            // legacy maintenance permissions.
            if (_settingsModel.Value != null
                && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
                return LegacyPermissionProvider.GetMaintenanceModePermissions(resource, new[]
                {
                    "http://webapps.prirator.com/authorization/operations/monitoring/page#manage",
                    "http://webapps.prirator.com/authorization/operations/monitoring/page#view"
                });

            var id = pageId(resource);

            // Only MTFPage entries are searched, and the first one with a matching id wins if ids
            // repeat.
            var page = _settingsModel.Value.AppPages
                .OfType<MTFPage>().FirstOrDefault(p => p.Id == id);

            // An unknown page yields no permissions at all, not even the administrator ones.
            if (page == null)
                return Enumerable.Empty<Permission>();

            // ToList materialises only the denied and view entries, so the emptiness check below
            // sees real results; denials come first in the list.
            var permissions = getDeniedPermissions(page, resource)
                .Concat(getUserPermissions(page, resource)).ToList();

            // Manage and owner entries do not count here: a page whose entries are only
            // ManageAccess or Owner still gets the global view grant. Example: owner U only gives
            // global view, admin view and manage, and U view and manage, five permissions.
            if (!permissions.Any())
                permissions = getDefaultPermissions(resource).ToList();

            // This tail stays lazy, so manager, owner and NORVETRA group lookups run when the
            // caller enumerates the result. Example: user A with ViewAccess and group G with
            // ManageAccess gives A view, admin view and manage, G view and manage, five in all.
            return permissions
                .Concat(getAdminPermissions(resource))
                .Concat(getManagerPermissions(page, resource))
                .Concat(getOwnerPermissions(page, resource));
        }

        /// <summary>
        /// Fallback grant of view to every agent, used only when a page has no denial or view
        /// entries.
        /// </summary>
        private static IEnumerable<Permission> getDefaultPermissions(string resource)
        {
            return new List<Permission>
            {
                Permission.Create(
                    new GlobalAgent(),
                    resource,
                    "http://webapps.prirator.com/authorization/operations/monitoring/page#view", true)
            };
        }

        /// <summary>
        /// Only view is refused for denied entries; manage is never denied here. Each user, group
        /// and NORVETRA group entry yields one view permission set to false.
        /// </summary>
        private IEnumerable<Permission> getDeniedPermissions(
            IAppPage page, string resource)
        {
            var deniedUsers = page.Permissions.AllowedUsers
                .Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => Permission.Create(new UserAgent(p.UserName), resource,
                    "http://webapps.prirator.com/authorization/operations/monitoring/page#view", false));

            var deniedGroups = page.Permissions.AllowedGroups
                .Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource,
                    "http://webapps.prirator.com/authorization/operations/monitoring/page#view", false));

            var deniedNorvetraGroups = page.Permissions.AllowedNorvetraGroups
                .Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource,
                    "http://webapps.prirator.com/authorization/operations/monitoring/page#view", false));

            return deniedUsers.Concat(deniedGroups).Concat(deniedNorvetraGroups);
        }

        /// <summary>
        /// Mirrors getDeniedPermissions with ViewAccess entries and true grants; each entry yields
        /// exactly one view permission and never manage.
        /// </summary>
        private IEnumerable<Permission> getUserPermissions(IAppPage page, string resource)
        {
            var userPermissions = page.Permissions.AllowedUsers
                .Where(u => u.Permission == PermissionLevel.ViewAccess)
                .Select(p => Permission.Create(new UserAgent(p.UserName), resource,
                    "http://webapps.prirator.com/authorization/operations/monitoring/page#view", true));
         
            var groupPermissions = page.Permissions.AllowedGroups
                .Where(u => u.Permission == PermissionLevel.ViewAccess)
                .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource,
                    "http://webapps.prirator.com/authorization/operations/monitoring/page#view", true));
         
            var norvetraGroupPermissions = page.Permissions.AllowedNorvetraGroups
                .Where(u => u.Permission == PermissionLevel.ViewAccess)
                .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource,
                    "http://webapps.prirator.com/authorization/operations/monitoring/page#view", true));

            return userPermissions.Concat(groupPermissions).Concat(norvetraGroupPermissions);
        }

        /// <summary>
        /// Each ManageAccess entry yields a view and a manage grant for its agent, so an entry with
        /// n matches produces 2n permissions, users first, then groups, then NORVETRA groups.
        /// </summary>
        private IEnumerable<Permission> getManagerPermissions(IAppPage page, string resource)
        {
            var userPermissions = page.Permissions.AllowedUsers
                .Where(u => u.Permission == PermissionLevel.ManageAccess)
                .Select(p => new[]{
                    Permission.Create(new UserAgent(p.UserName), resource,
                        "http://webapps.prirator.com/authorization/operations/monitoring/page#view", true),
                    Permission.Create(new UserAgent(p.UserName), resource,
                        "http://webapps.prirator.com/authorization/operations/monitoring/page#manage", true)
                }).SelectMany(m => m);

            var groupPermissions = page.Permissions.AllowedGroups
                .Where(u => u.Permission == PermissionLevel.ManageAccess)
                .Select(p => new[]{
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        "http://webapps.prirator.com/authorization/operations/monitoring/page#view", true),
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        "http://webapps.prirator.com/authorization/operations/monitoring/page#manage", true)
                }).SelectMany(m => m);

            var norvetraGroupPermissions = page.Permissions.AllowedNorvetraGroups
                .Where(u => u.Permission == PermissionLevel.ManageAccess)
                .Select(p => {
                    // The NORVETRA group agent is resolved once and shared by both the view and manage
                    // permissions of the entry.
                    var agent = getNorvetraGroupAgent(p);
                    return new[]{
                        Permission.Create(agent, resource,
                            "http://webapps.prirator.com/authorization/operations/monitoring/page#view", true),
                        Permission.Create(agent, resource,
                            "http://webapps.prirator.com/authorization/operations/monitoring/page#manage", true)
                    };
                }).SelectMany(m => m);

            return userPermissions.Concat(groupPermissions).Concat(norvetraGroupPermissions);
        }

        /// <summary>
        /// Produces the same view and manage pair as getManagerPermissions, only for entries marked
        /// Owner.
        /// </summary>
        private IEnumerable<Permission> getOwnerPermissions(
            IAppPage page, string resource)
        {

            var userPermissions = page.Permissions.AllowedUsers
                .Where(u => u.Permission == PermissionLevel.Owner)
                .Select(p => new[]{
                    Permission.Create(new UserAgent(p.UserName), resource,
                        "http://webapps.prirator.com/authorization/operations/monitoring/page#view", true),
                    Permission.Create(new UserAgent(p.UserName), resource,
                        "http://webapps.prirator.com/authorization/operations/monitoring/page#manage", true)
                }).SelectMany(m => m);
            
            var groupPermissions = page.Permissions.AllowedGroups
                .Where(u => u.Permission == PermissionLevel.Owner)
                .Select(p => new[] {
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        "http://webapps.prirator.com/authorization/operations/monitoring/page#view", true),
                    Permission.Create(new RoleAgent(p.GroupName), resource,
                        "http://webapps.prirator.com/authorization/operations/monitoring/page#manage", true)
                }).SelectMany(m => m);
            
            // As in the manager case, getNorvetraGroupAgent runs once per Owner entry, and only
            // when the result is enumerated.
            var norvetraGroupPermissions = page.Permissions.AllowedNorvetraGroups
                .Where(u => u.Permission == PermissionLevel.Owner)
                .Select(p => {
                    var agent = getNorvetraGroupAgent(p);
                    return new[] {
                        Permission.Create(agent, resource,
                            "http://webapps.prirator.com/authorization/operations/monitoring/page#view", true),
                        Permission.Create(agent, resource,
                            "http://webapps.prirator.com/authorization/operations/monitoring/page#manage", true)
                    };
                }).SelectMany(m => m);

            return userPermissions.Concat(groupPermissions).Concat(norvetraGroupPermissions);
        }

        /// <summary>
        /// Matches the entry's string GroupId against each configured group's Id turned to a
        /// string, taking the first match.
        /// </summary>
        private NorvetraGroupAgent getNorvetraGroupAgent(AllowedNorvetraGroups norvetraGroup)
        {
            var group = _settingsModel.Value.UserGroupConfiguration.Groups
                .FirstOrDefault(group => group.Id.ToString() == norvetraGroup.GroupId);

            // An unmatched group id still produces an agent, but with no users set from the
            // configuration, so the permission carries no members.
            if (group == null)
                return new NorvetraGroupAgent();

            // Each call builds a fresh agent and user list, copying id, email and name of every
            // configured member.
            return new NorvetraGroupAgent
            {
                Users = group.Users.Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name)).ToList()
            };
        }

        /// <summary>
        /// The administrator role gets both operations on every found page outside maintenance
        /// mode, added after the page's own entries.
        /// </summary>
        private IEnumerable<Permission> getAdminPermissions(string resource)
        {
            return new[]
            {
                Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"), resource,
                    "http://webapps.prirator.com/authorization/operations/monitoring/page#view", true),
                Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"), resource,
                    "http://webapps.prirator.com/authorization/operations/monitoring/page#manage", true)
            };
        }

        /// <summary>
        /// Delegates to the shared executor singleton, so resource parsing here matches the view
        /// permission executor's.
        /// </summary>
        private static string pageId(string resource)
        {
            return MonitoringPageViewPermissionExecutor.Instance.GetPageId(resource);
        }

    }
}
