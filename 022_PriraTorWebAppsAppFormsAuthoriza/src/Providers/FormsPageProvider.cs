/*
 * Builds permission lists for form pages held in the lazily loaded app settings, for any resource
 * the forms page view executor can turn into a page id. Get first checks maintenance mode, then
 * finds the DFAPage by id and picks a branch from its Enabled and RequiresAuthentication flags.
 * Per-user, per-group and mapped-group entries become deny or grant permissions on the page view,
 * overview and create operations, according to their permission level. Every enabled page that is
 * found also gets the fixed administrator role grants, added after the other permissions.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Contracts;
using PriraTor.WebApps.Authorization.Contracts.Filters;
using System;
using PriraTor.WebApps.Authorization.Legacy;

namespace PriraTor.WebApps.App.Forms.Authorization.Providers
{
    public class FormsPageProvider : ILegacyPermissionProvider
    {
        /// <summary>
        /// Lazy, so the settings are loaded only when Get or getNorvetraGroupAgent first reads
        /// Value, and the same instance is then reused by every later call on this provider.
        /// </summary>
        private readonly Lazy<SettingsModel> _settingsModel;

        public FormsPageProvider(Lazy<SettingsModel> settingsModel)
        {
            this._settingsModel = settingsModel;
        }

        /// <summary>
        /// Only checks that the resource parses to a page id; whether a page with that id exists is
        /// decided later, in Get.
        /// </summary>
        public bool ProvidesForResource(string resource)
        {
            return pageId(resource) != null;
        }

        public IEnumerable<Permission> Get(string resource)
        {
            // Maintenance mode is checked before any page lookup, so the same three forms page
            // operations go to the maintenance-mode helper whichever page the resource names.
            if (_settingsModel.Value != null && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
            {
                return LegacyPermissionProvider.GetMaintenanceModePermissions(resource, new[] { "http://webapps.prirator.com/authorization/operations/forms/page#view", "http://webapps.prirator.com/authorization/operations/forms/page#overview", "http://webapps.prirator.com/authorization/operations/forms/page#create" });
            }

            var id = pageId(resource);
            var page = _settingsModel.Value.AppPages.OfType<DFAPage>().FirstOrDefault(p => p.Id == id);

            // An id with no matching page yields no permissions at all, rather than an explicit
            // deny.
            if (page == null)
                return Enumerable.Empty<Permission>();

            // A disabled page gets a single global deny on view, and no admin or manager grants
            // are added.
            if (!page.Enabled)
                return new[] { Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", grant: false) };

            // Pages open without authentication skip the denied and allowed entries, so a user
            // marked Denied still gets view through the global grant.
            if (!page.RequiresAuthentication)
            {
                return new[] { Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", grant: true) }
                    .Concat(getManagerPermissions(page, resource))
                    .Concat(getAdminPermissions(resource));
            }

            // Denials come before grants in the list. For example, a page with one Denied user and
            // no Permission-level entries yields one deny here, so the default global grant below
            // is not used.
            var permissions = getDeniedPermissions(page, resource).Concat(getUserPermissions(page, resource)).ToList();

            // Only when a page has no Denied or Permission-level entries at all does everyone get
            // view; manager entries do not count towards this check.
            if (!permissions.Any())
            {
                permissions = getDefaultPermissions(page, resource).ToList();
            }

            return permissions.Concat(getAdminPermissions(resource))
                .Concat(getManagerPermissions(page, resource));
        }

        /// <summary>
        /// A global view grant with no other operations; it is used only as the fallback in Get.
        /// </summary>
        private static IEnumerable<Permission> getDefaultPermissions(DFAPage page, string resource)
        {
            return new[] { Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", grant: true) };
        }

        /// <summary>
        /// Denial covers only the view operation, for users, groups and mapped groups whose level
        /// is Denied.
        /// </summary>
        private IEnumerable<Permission> getDeniedPermissions(IAppPage page, string resource)
        {
            var deniedUsers = page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", grant: false));
            var deniedGroups = page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", grant: false));
            var deniedNorvetraGroups = page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", grant: false));

            return deniedUsers.Concat(deniedGroups).Concat(deniedNorvetraGroups);
        }

        /// <summary>
        /// Permission-level entries grant view only; for example, two such users and one such group
        /// give three grants.
        /// </summary>
        private IEnumerable<Permission> getUserPermissions(DFAPage page, string resource)
        {
            var allowedUsers = page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.Permission)
                .Select(p => new[] { Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", grant: true) })
                .SelectMany(m => m);
            var allowedGroups = page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.Permission)
                .Select(p => new[] { Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", grant: true) })
                .SelectMany(m => m);
            var allowedNorvetraGroups = page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Permission)
                .Select(p =>
                {
                    var agent = getNorvetraGroupAgent(p);
                    return new[] { Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", grant: true) };
                })
                .SelectMany(m => m);

            // Materialised here so that each group lookup in getNorvetraGroupAgent runs once per call,
            // not again each time the result is enumerated.
            var permissions = allowedUsers.Concat(allowedGroups).Concat(allowedNorvetraGroups).ToList();
            return permissions;
        }

        /// <summary>
        /// Each Manager-level entry expands into three grants (view, overview and create), so two
        /// manager groups produce six permissions. The result is a deferred query, so
        /// getNorvetraGroupAgent runs again each time it is enumerated.
        /// </summary>
        private IEnumerable<Permission> getManagerPermissions(DFAPage page, string resource)
        {
            var allowedUsers = page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.Manager)
                .SelectMany(p => new []
                {
                    Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", grant: true),
                    Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#overview", grant: true),
                    Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#create", grant: true)
                });

            var allowedGroups = page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.Manager)
                .SelectMany(p => new []
                {
                    Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", grant: true),
                    Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#overview", grant: true),
                    Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#create", grant: true)
                });

            var allowedNorvetraGroups = page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Manager)
                .SelectMany(p =>
                {
                    var agent = getNorvetraGroupAgent(p);
                    return new []
                    {
                        Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", grant: true),
                        Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/forms/page#overview", grant: true),
                        Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/forms/page#create", grant: true)
                    };
                });

            return allowedUsers.Concat(allowedGroups).Concat(allowedNorvetraGroups);
        }

        /// <summary>
        /// Grants the administrator role all three operations on the resource, regardless of the
        /// page's settings.
        /// </summary>
        private IEnumerable<Permission> getAdminPermissions(string resource)
        {
            return new []
            {
                Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                    resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", grant: true),

                Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                    resource, "http://webapps.prirator.com/authorization/operations/forms/page#overview", grant: true),

                Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                    resource, "http://webapps.prirator.com/authorization/operations/forms/page#create", grant: true),
            };
        }

        private NorvetraGroupAgent getNorvetraGroupAgent(AllowedNorvetraGroups norvetraGroup)
        {
            // Matches by comparing the string form of each configured group's Id with the entry's
            // GroupId, so the two must have identical text.
            var mappedGroup = _settingsModel.Value.UserGroupConfiguration.Groups.FirstOrDefault((group => group.Id.ToString() == norvetraGroup.GroupId));
            // An unmatched group gives an agent whose Users was never assigned.
            if (mappedGroup == null) return new NorvetraGroupAgent();
            // Copies each mapped user's id, email and name into the agent when the permission is
            // built, so later changes to the group's users are not reflected in it.
            var agent = new NorvetraGroupAgent() { Users = mappedGroup.Users.Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name)).ToList() };
            return agent;
        }

        private static string pageId(string resource)
        {
            // Uses the executor's shared instance to parse page ids, so this provider resolves
            // resources to the same ids the view executor does.
            return Authorization.Executors.FormsPageViewPermissionExecutor.Instance.GetPageId(resource);
        }
    }
}
