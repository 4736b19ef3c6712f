/*
 * Turns a dashboard page's access settings into view permissions for that page's resource URI.
 * While maintenance mode is on, it returns the legacy maintenance permissions and nothing else.
 * Otherwise it finds the matching DPDPage in the lazily loaded settings and maps each user, group
 * and settings user group entry to a deny or grant permission. A page with no entries falls back
 * to a grant for everyone, and each result for a found page ends with a grant for the
 * administrator role. Settings user groups are resolved by id against the group configuration, so
 * the permission carries the group's members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Legacy;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Dashboard;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;

namespace PriraTor.WebApps.Web.Authorization.Permissions.Apps.Dashboard
{
    class DashboardPermissionPageProvider : ILegacyPermissionProvider
    {
        /// <summary>
        /// Loaded on first access to Value; Get reads it for the maintenance check, the page lookup
        /// and each group lookup.
        /// </summary>
        private readonly Lazy<SettingsModel> _settingsModel;

        public DashboardPermissionPageProvider(Lazy<SettingsModel> settingsModel)
        {
            _settingsModel = settingsModel;
        }

        public bool ProvidesForResource(string resource)
        {
            // Uses the dashboard executor's page-id parser, so this provider answers for exactly
            // the resources that parser recognises.
            return pageId(resource) != null;
        }

        public IEnumerable<Permission> Get(string resource)
        {
            // Maintenance mode returns before any page lookup, so neither the page's own entries
            // nor the administrator grant added below apply then.
            if (_settingsModel.Value != null && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
            {
                return LegacyPermissionProvider.GetMaintenanceModePermissions(resource, new [] { "http://webapps.prirator.com/authorization/operations/dashboard/page#view" });
            }

            string id = pageId(resource);
            SettingsModel settings = _settingsModel.Value;
            DPDPage page = settings.AppPages
                                   .OfType<DPDPage>()
                                   .FirstOrDefault(p => p.Id == id);
            
            // An unknown page id yields no permissions at all, not even the administrator grant.
            if (page == null)
            {
                return Enumerable.Empty<Permission>();
            }

            // Deny entries come first, then Allow, then Owner, and Owner maps to a grant just as
            // Allow does. ToList materialises the lazy sequences here, which is also when the
            // group lookups run.
            List<Permission> permissions = getDeniedPermissions(page, resource).Concat(getUserPermissions(page, resource)).Concat(getOwnerPermissions(page, resource)).ToList();
            // The default applies only when the page has no entries of any level, so a page with
            // one denied user gets no global grant. For example, no entries gives [global grant,
            // admin grant], while one denied user gives [deny for that user, admin grant].
            if (!permissions.Any())
            {
                permissions = getDefaultPermissions(resource).ToList();
            }

            return permissions.Concat(getAdminPermissions(resource));
        }

        private static IEnumerable<Permission> getDefaultPermissions(string resource)
        {
            return new List<Permission>
                {
                    Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/dashboard/page#view", true)
                };
        }

        /// <summary>
        /// Builds deny permissions from all three kinds of entry; getUserPermissions and
        /// getOwnerPermissions repeat the same mapping for Allow and Owner with a grant.
        /// </summary>
        private IEnumerable<Permission> getDeniedPermissions(IAppPage page, string resource)
        {
            IEnumerable<Permission> usersPermissions =
                page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.Deny)
                    .Select(p => Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/dashboard/page#view", false));

            IEnumerable<Permission> groupPermissions =
                page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.Deny)
                    .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/dashboard/page#view", false));

            // Settings user groups become NorvetraGroupAgent instances that carry their member list,
            // not a role name.
            IEnumerable<Permission> norvetraUserGroupPermissions =
                page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Deny)
                    .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/dashboard/page#view", false));

            return usersPermissions.Concat(groupPermissions).Concat(norvetraUserGroupPermissions);
        }

        private IEnumerable<Permission> getUserPermissions(IAppPage page, string resource)
        {
            IEnumerable<Permission> usersPermissions =
                page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.Allow)
                    .Select(p => Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/dashboard/page#view", true));

            IEnumerable<Permission> groupPermissions =
                page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.Allow)
                    .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/dashboard/page#view", true));

            IEnumerable<Permission> norvetraUserGroupPermissions =
                page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Allow)
                    .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/dashboard/page#view", true));

            return usersPermissions.Concat(groupPermissions).Concat(norvetraUserGroupPermissions);
        }

        private IEnumerable<Permission> getOwnerPermissions(IAppPage page, string resource)
        {
            IEnumerable<Permission> userPermissions =
                page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.Owner)
                    .Select(p => Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/dashboard/page#view", true));

            IEnumerable<Permission> groupPermissions =
                page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.Owner)
                    .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/dashboard/page#view", true));

            IEnumerable<Permission> norvetraUserGroupPermissions =
                page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Owner)
                    .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/dashboard/page#view", true));

            return userPermissions.Concat(groupPermissions).Concat(norvetraUserGroupPermissions);
        }

        private NorvetraGroupAgent getNorvetraGroupAgent(AllowedNorvetraGroups norvetraGroup)
        {
            // Group ids are compared as strings through Id.ToString(), so GroupId must match that
            // exact text. An id with no matching group gives an agent whose Users is never set,
            // and the entry still becomes a permission.
            var group = _settingsModel.Value.UserGroupConfiguration.Groups.FirstOrDefault(group => @group.Id.ToString() == norvetraGroup.GroupId);
            if (group == null)
            {
                return new NorvetraGroupAgent();
            }

            // Members are copied into a list here, so the agent keeps the membership as it stood
            // when the permissions were built.
            var agent = new NorvetraGroupAgent
            {
                Users = group.Users.Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name)).ToList()
            };

            return agent;
        }

        private IEnumerable<Permission> getAdminPermissions(string resource)
        {
            // Appended to every found-page result, including the default case, so the
            // administrator role always has a grant next to the page's own entries.
            return new[] { Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"), resource, "http://webapps.prirator.com/authorization/operations/dashboard/page#view", true) };
        }

        private static string pageId(string resource)
        {
            return DashboardPageViewPermissionExecutor.Instance.GetPageId(resource);
        }
    }
}
