/*
 * Builds the permissions that the legacy authorization layer uses for an indexing page resource.
 * The page view executor maps a resource string to a page id. Get then finds that id among the
 * RIAPage entries in the lazily loaded settings and turns the page's user, role and group entries
 * into allow or deny permissions. Maintenance mode and disabled pages end the work early. For an
 * enabled, configured page, the administrator role's full set is appended last, and group entries
 * are resolved against the configured user groups so each agent carries the group's members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.App.Indexing.Authorization.Executors;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Legacy;

namespace PriraTor.WebApps.App.Indexing.Authorization.Providers
{
    /// <summary>
    /// Implements ILegacyPermissionProvider, so callers can ask ProvidesForResource first and then
    /// call Get for the same resource string.
    /// </summary>
    public class IndexingPageProvider : ILegacyPermissionProvider
    {
        /// <summary>
        /// Settings are read through Lazy, so nothing is loaded until Get or a group lookup first
        /// touches Value; from then on every call sees the same instance.
        /// </summary>
        private readonly Lazy<SettingsModel> _settingsModel;

        /// <summary>
        /// Stores the Lazy wrapper without reading Value, so building the provider does not load
        /// settings.
        /// </summary>
        public IndexingPageProvider(Lazy<SettingsModel> settingsModel)
        {
            _settingsModel = settingsModel;
        }

        /// <summary>
        /// Needs no settings: a resource counts as handled whenever a page id can be extracted from
        /// it, even if no page with that id is configured, in which case Get yields nothing.
        /// </summary>
        public bool ProvidesForResource(string resource)
        {
            return pageId(resource) != null;
        }

        public IEnumerable<Permission> Get(string resource)
        {
            // Maintenance mode is checked before any page lookup, so it takes precedence over
            // every page-level setting.
            if (_settingsModel.Value?.GeneralSettings.InMaintenanceMode == true)
            {
                // Passes the view, search and delete operations to the shared maintenance-mode
                // helper instead of reading the page configuration.
                return LegacyPermissionProvider.GetMaintenanceModePermissions(resource, new string[] {
                    "http://webapps.prirator.com/authorization/operations/indexing/page#view",
                    "http://webapps.prirator.com/authorization/operations/indexing/page#search",
                    "http://webapps.prirator.com/authorization/operations/indexing/page/action#delete"
                });
            }

            var id = pageId(resource);

            // Only RIAPage entries are considered, and if ids repeat the first match wins.
            var appPage = _settingsModel.Value.AppPages
                .OfType<RIAPage>()
                .FirstOrDefault(p => p.Id == id);
            if (appPage == null)
            {
                // An unknown page id yields no permissions at all, not even the administrator set
                // appended further down.
                return Enumerable.Empty<Permission>();
            }

            if (!appPage.Enabled)
            {
                // A disabled page gets a single global deny of view and nothing else, so no
                // administrator permissions are returned for it either.
                return new [] { 
                    Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#view", false)
                };
            }

            var deniedPermissions = getDeniedPermissions(appPage, resource);
            // Never empty: when the page has no User-level entries, this returns global view and
            // delete permissions instead.
            var userPermissions = getUserPermissions(appPage, resource);
            var managerPermissions = getManagerPermissions(appPage, resource);
            // The denied and manager queries are deferred, so ToList runs them here, together with
            // their group lookups; the resulting order is denied, then user, then manager entries.
            var permissions = deniedPermissions.Concat(userPermissions).Concat(managerPermissions).ToList();

            if (!permissions.Any())
            {
                permissions = getDefaultPermissions(appPage, resource).ToList();
            }

            // Administrator permissions are appended after whichever page-level list was chosen.
            return permissions.Concat(getAdminPermissions(resource));
        }

        /// <summary>
        /// Returns the default permissions for the given webapps page.
        /// This method assumes that either:
        /// 1) There aren't any explicit “allow” or "disable" permissions for the given page, or
        /// 2) There aren't any users/groups/roles matching the authenticated context with
        ///    explicit “allow” or "disable" permissions for the given webapps page.
        /// </summary>
        static IEnumerable<Permission> getDefaultPermissions(RIAPage page, string resource)
        {
            // View is allowed for everyone, while delete follows the page's DeleteAllowUsers flag.
            return new List<Permission>
           {
               Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#view", true),
               Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/indexing/page/action#delete", page.DeleteAllowUsers),
           };
        }

        /// <summary>
        /// Returns all the permissions for the given webapps page that explicitly deny preivous permissions.
        /// </summary>
        private IEnumerable<Permission> getDeniedPermissions(IAppPage page, string resource)
        {
            // Only view is denied: a Denied entry produces no search or delete entries. The method
            // takes IAppPage because it reads nothing but the Permissions lists.
            var userPermissions = page.Permissions.AllowedUsers
                .Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#view", false));

            var roleGroupPermissions = page.Permissions.AllowedGroups
                .Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#view", false));

            // getNorvetraGroupAgent runs once per denied group entry when the query is enumerated,
            // and each call does its own search of the configured groups.
            var norvetraGroupPermissions = page.Permissions.AllowedNorvetraGroups
                .Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#view", false));

            return userPermissions.Concat(roleGroupPermissions).Concat(norvetraGroupPermissions);
        }

        /// <summary>
        /// Returns all the 'user' permissions for the given webapps page.
        /// If no user permissions are configured, it gives all users equal permissions.
        /// </summary>
        private IEnumerable<Permission> getUserPermissions(RIAPage page, string resource)
        {
            // Each User-level entry expands to three permissions: view and search allowed, delete
            // set from DeleteAllowUsers. For example, two users and one role at User level with
            // DeleteAllowUsers false give nine permissions, three of them delete denials.
            var userPermissions = page.Permissions.AllowedUsers
                .Where(u => u.Permission == PermissionLevel.User)
                .Select(p => new[] {
                    Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#view", true),
                    Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#search", true),
                    Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page/action#delete", page.DeleteAllowUsers)
                })
                .SelectMany(m => m);

            var roleGroupPermissions = page.Permissions.AllowedGroups
                .Where(u => u.Permission == PermissionLevel.User)
                .Select(p => new[] {
                    Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#view", true),
                    Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#search", true),
                    Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page/action#delete", page.DeleteAllowUsers)
                })
                .SelectMany(m => m);

            var norvetraGroupPermissions = page.Permissions.AllowedNorvetraGroups                
                .Where(u => u.Permission == PermissionLevel.User)
                .Select(p => {
                    // One agent is built per group entry and shared by its three permissions.
                    var agent = getNorvetraGroupAgent(p);
                    return new[] {
                        Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/indexing/page#view", true),
                        Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/indexing/page#search", true),
                        Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/indexing/page/action#delete", page.DeleteAllowUsers)
                    };
                })
                .SelectMany(m => m);

            // ToList materializes the query, so the Any check and the returned list do not
            // enumerate it, or repeat its group lookups, a second time.
            var permissions = userPermissions.Concat(roleGroupPermissions).Concat(norvetraGroupPermissions).ToList();

            // When no entry is at User level, the global view and delete permissions below are
            // returned, whatever Denied or Manager entries the page has.
            if (permissions.Any())
            {
                return permissions;
            }

            // Default page permissions
            return new[] {
                Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#view", true),
                Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/indexing/page/action#delete", page.DeleteAllowUsers)
            };
        }

        /// <summary>
        /// Returns all the 'manager' permissions for the given webapps page.
        /// </summary>
        private IEnumerable<Permission> getManagerPermissions(RIAPage page, string resource)
        {
            // Managers get five permissions per entry: overview, search, view and manage always
            // allowed, and delete set from DeleteAllowManagers rather than DeleteAllowUsers. One
            // manager user and one manager role yield ten permissions.
            var userPermissions = page.Permissions.AllowedUsers
                .Where(u => u.Permission == PermissionLevel.Manager)
                .Select(p => new[] {
                    Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#overview", true),
                    Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#search", true),
                    Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#view", true),
                    Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#manage", true),
                    Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page/action#delete", page.DeleteAllowManagers)
                })
                .SelectMany(m => m);

            var roleGroupPermissions = page.Permissions.AllowedGroups
                .Where(u => u.Permission == PermissionLevel.Manager)
                .Select(p => new[] {
                    Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#overview", true),
                    Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#search", true),
                    Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#view", true),
                    Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page#manage", true),
                    Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/indexing/page/action#delete", page.DeleteAllowManagers)
                })
                .SelectMany(m => m);

            var norvetraGroupPermissions = page.Permissions.AllowedNorvetraGroups
                .Where(u => u.Permission == PermissionLevel.Manager)
                .Select(p => {
                    // One agent per group entry, shared by its five permissions.
                    var agent = getNorvetraGroupAgent(p);
                    return new[] {
                        Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/indexing/page#overview", true),
                        Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/indexing/page#search", true),
                        Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/indexing/page#view", true),
                        Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/indexing/page#manage", true),
                        Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/indexing/page/action#delete", page.DeleteAllowManagers)
                    };
                })
                .SelectMany(m => m);

            // Returned without materializing; the ToList in Get runs these queries.
            return userPermissions.Concat(roleGroupPermissions).Concat(norvetraGroupPermissions);
        }

        /// <summary>
        /// Returns all the admin permissions for the given webapps page.
        /// </summary>
        private IEnumerable<Permission> getAdminPermissions(string resource)
        {
            // The administrator role is identified by a fixed role URI, not by anything in the
            // page settings.
            var adminAgent = new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator");
            // All five operations are allowed, delete included, whatever the page's delete flags
            // say.
            return new[] {
                Permission.Create(adminAgent, resource, "http://webapps.prirator.com/authorization/operations/indexing/page#overview", true),
                Permission.Create(adminAgent, resource, "http://webapps.prirator.com/authorization/operations/indexing/page#search", true),
                Permission.Create(adminAgent, resource, "http://webapps.prirator.com/authorization/operations/indexing/page#view", true),
                Permission.Create(adminAgent, resource, "http://webapps.prirator.com/authorization/operations/indexing/page#manage", true),
                Permission.Create(adminAgent, resource, "http://webapps.prirator.com/authorization/operations/indexing/page/action#delete", true)
            };
        }

        /// <summary>
        /// Turns a page's group reference into an agent that lists the members of the configured
        /// group.
        /// </summary>
        private NorvetraGroupAgent getNorvetraGroupAgent(AllowedNorvetraGroups norvetraGroup)
        {
            // GroupId is held as a string, so each configured group's Id is compared through
            // ToString; the first match is used.
            var group = _settingsModel.Value
                .UserGroupConfiguration.Groups
                .FirstOrDefault(group => group.Id.ToString() == norvetraGroup.GroupId);

            if (group == null)
            {
                // An unknown group id still yields an agent, built without a Users list, so
                // entries that point at missing groups still produce permissions.
                return new NorvetraGroupAgent();
            }

            // Each member's id, email and name are copied into a new list, so the agent reflects
            // the group's membership at the moment it is built.
            var agent = new NorvetraGroupAgent
            {
                Users = group.Users.Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name)).ToList()
            };

            return agent;
        }

        /// <summary>
        /// ProvidesForResource treats a null result as a resource this provider does not handle.
        /// </summary>
        private static string pageId(string resource)
        {
            // Id extraction goes through the shared view executor instance, so this provider and
            // that executor read resource strings the same way.
            return IndexingPageViewPermissionExecutor.Instance.GetPageId(resource);
        }
    }
}
