/*
 * Supplies the legacy permission list for quick link pages, answering only for resources from
 * which the quick link view executor can extract a page id. Get reads the lazily loaded settings
 * and returns the maintenance permissions when the site is in maintenance mode. Otherwise it finds
 * the matching quick link page and turns its user, group and Norvetra group entries into view
 * permissions: denials first, then read-only and owner grants. When those produce nothing it falls
 * back to a global grant, and it then appends an administrator role grant.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.QuickLinks;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.Legacy;

namespace PriraTor.WebApps.Web.Authorization.Permissions.Apps.QuickLinks
{
    internal class QuickLinkPagePermissionProvider : ILegacyPermissionProvider
    {
        private const string ViewOperation = "http://webapps.prirator.com/authorization/operations/quickLinks/page#view";

        /// <summary>
        /// Lazy, so the settings load only when Get or a Norvetra group lookup first reads Value;
        /// every method here shares that one instance.
        /// </summary>
        private readonly Lazy<SettingsModel> _settingsModel;

        public QuickLinkPagePermissionProvider(Lazy<SettingsModel> settingsModel)
        {
            _settingsModel = settingsModel;
        }

        public bool ProvidesForResource(string resource)
        {
            return pageId(resource) != null;
        }

        public IEnumerable<Permission> Get(string resource)
        {
            // Maintenance mode returns before the page lookup, so page entries and the
            // administrator grant are not added in that case.
            if (_settingsModel.Value != null && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
                return LegacyPermissionProvider.GetMaintenanceModePermissions(resource, new[] {ViewOperation});

            var id = pageId(resource);

            // Only QLAPage entries are searched; a page of another type with the same id is
            // ignored.
            var page = _settingsModel.Value.AppPages.OfType<QLAPage>().FirstOrDefault(p => p.Id == id);

            // An unknown page id yields no permissions at all, not even the administrator grant.
            if (page == null) return Enumerable.Empty<Permission>();

            // Owner and ReadOnly entries both become the same view grant; an entry whose level is
            // none of Deny, ReadOnly or Owner contributes nothing.
            var result = getDeniedPermissions(page, resource).Concat(getUserPermissions(page, resource))
                                              .Concat(getOwnerPermissions(page, resource)).ToList();
            // The global grant is used only when no entry produced anything. Example: a page with
            // no entries returns a global view grant plus the administrator grant (two items),
            // while a page with one denied user returns that denial plus the administrator grant
            // and no global grant.
            if (!result.Any()) result = getDefaultPermissions(resource).ToList();
            
            return result.Concat(getAdminPermissions(resource));
        }

        private static IEnumerable<Permission> getDefaultPermissions(string resource)
        {
            return new List<Permission> {Permission.Create(new GlobalAgent(), resource, ViewOperation, true)};
        }

        private IEnumerable<Permission> getDeniedPermissions(IAppPage page, string resource)
        {
            var users = page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.Deny)
                            .Select(p => Permission.Create(new UserAgent(p.UserName), resource, ViewOperation, false));
            var groups = page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.Deny)
                             .Select(p => Permission.Create(new RoleAgent(p.GroupName),
                                                            resource, ViewOperation,
                                                            false));
            var norvetraGroups = page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Deny)
                                .Select(p => Permission.Create(getNorvetraGroupAgent(p),
                                                                resource, ViewOperation,
                                                                false));
            return users.Concat(groups).Concat(norvetraGroups);
        }

        private IEnumerable<Permission> getUserPermissions(IAppPage page, string resource)
        {
            var users = page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.ReadOnly).Select(p => Permission.Create(new UserAgent(p.UserName),
                resource, ViewOperation, true));
            var groups = page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.ReadOnly).Select(p => Permission.Create(new RoleAgent(p.GroupName),
                resource, ViewOperation, true));
            var norvetraGroups = page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.ReadOnly).Select(p => Permission.Create(getNorvetraGroupAgent(p),
                resource, ViewOperation, true));
            return users.Concat(groups).Concat(norvetraGroups);
        }

        private IEnumerable<Permission> getOwnerPermissions(IAppPage page, string resource)
        {
            var users = page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.Owner).Select(p => Permission.Create(
                new UserAgent(p.UserName),
                resource, ViewOperation, true));
            var groups = page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.Owner).Select(p => Permission.Create(
                new RoleAgent(p.GroupName),
                resource, ViewOperation, true));
            var norvetraGroups = page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Owner).Select(p => Permission.Create(
                getNorvetraGroupAgent(p),
                resource, ViewOperation, true));
            return users.Concat(groups).Concat(norvetraGroups);
        }

        private NorvetraGroupAgent getNorvetraGroupAgent(AllowedNorvetraGroups norvetraGroup)
        {
            // Matches by comparing the configured group's Id as a string with the entry's GroupId;
            // with no match a bare agent with no users assigned here is returned, otherwise the
            // group's users are copied into a list when the permission is built.
            var norvetraUserGroup = _settingsModel.Value.UserGroupConfiguration.Groups.FirstOrDefault(group => group.Id.ToString() == norvetraGroup.GroupId);
            if (norvetraUserGroup == null)
                return new NorvetraGroupAgent();
            var result = new NorvetraGroupAgent()
            {
                Users = norvetraUserGroup.Users.Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name)).ToList()
            };
            return result;
        }

        private IEnumerable<Permission> getAdminPermissions(string resource)
        {
            return new[] {Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"), resource, ViewOperation, true)};
        }

        /// <summary>
        /// Delegates to the quick link view executor so this provider and that executor agree on
        /// which resources are quick link pages; null means the resource is not one.
        /// </summary>
        private static string pageId(string resource)
        {
            return QuickLinkPageViewPermissionExecutor.Instance.GetPageId(resource);
        }
    }
}
