/*
 * Builds the list of permission entries for a classification page resource from its stored
 * settings. A caller first asks whether a resource string maps to a page id, then requests the
 * permissions. These are assembled from the page's allowed users, groups and configured groups at
 * four levels (denied, user, manager, owner). The list falls back to open access when the page
 * defines none, and administrator grants are always appended. Maintenance mode short-circuits the
 * whole process, and all lookups share one lazily loaded settings model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Classification;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Legacy;

namespace PriraTor.WebApps.Web.Authorization.Permissions.Apps.Classification
{
    /// <summary>
    /// Implements the legacy provider contract, so it is asked per resource and returns grant or
    /// deny entries over three page operations: view, upload and manage.
    /// </summary>
    internal class ClassificationPermissionPageProvider : ILegacyPermissionProvider
    {
        private const string ViewPageOperation = "http://webapps.prirator.com/authorization/operations/classification/page#view";
        private const string UploadOperation = "http://webapps.prirator.com/authorization/operations/classification/page#upload";
        private const string ManagePageOperation = "http://webapps.prirator.com/authorization/operations/classification/page#manage";
        private const string AdministratorRole = "http://norvetra.prirator.com.au/security/roles/administrator";

        /// <summary>
        /// Loaded on first access to Value and then reused by Get and the group-agent lookup for
        /// the lifetime of this provider.
        /// </summary>
        private readonly Lazy<SettingsModel> _settingsModel;

        public ClassificationPermissionPageProvider(Lazy<SettingsModel> settingsModel)
        {
            _settingsModel = settingsModel;
        }

        /// <summary>
        /// A resource is handled exactly when the page-id extraction yields a non-null id.
        /// </summary>
        public bool ProvidesForResource(string resource)
        {
            return pageId(resource) != null;
        }

        /// <summary>
        /// Produces permissions for one resource. A page missing from the settings yields nothing,
        /// not even administrator grants.
        /// </summary>
        public IEnumerable<Permission> Get(string resource)
        {
            // In maintenance mode the page's own entries are ignored and the shared maintenance
            // permissions are built over the view operation only.
            if (_settingsModel.Value != null && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
            {
                return LegacyPermissionProvider.GetMaintenanceModePermissions(resource, new[]
                {
                    ViewPageOperation
                });
            }
            // Only pages of type DCAPage are searched, so an id matching another page type is
            // treated as not found.
            var id = pageId(resource);

            var page = _settingsModel.Value.AppPages
                .OfType<DCAPage>()
                .FirstOrDefault(p => p.Id == id);

            if (page == null)
            {
                return Enumerable.Empty<Permission>();
            }

            // ToList forces evaluation of the deferred queries once, so the emptiness check and
            // the final result see the same entries. Example: one user at User level plus one
            // group at Denied gives 1 deny and 2 grants, then 3 admin grants, for 6 in total.
            var pagePermissions = getDeniedPermissions(page, resource)
                .Concat(getUserPermissions(page, resource))
                .Concat(getManagerPermissions(page, resource))
                .Concat(getOwnerPermissions(page, resource))
                .ToList();


            // Only when no user, group or configured-group entry exists at any of the four levels
            // does the page become open to everyone.
            if (!pagePermissions.Any())
            {
                pagePermissions = getDefaultPermissions(resource).ToList();
            }

            // Administrator grants are added after either the page-specific or the default set, so
            // administrators keep all three operations in both cases.
            return pagePermissions.Concat(getAdminPermissions(resource));
        }

        /// <summary>
        /// Grants all three operations to the global agent, used only as the fallback for pages
        /// with no permission entries.
        /// </summary>
        private static IEnumerable<Permission> getDefaultPermissions(string resource)
        {
            return new List<Permission>
            {
                Permission.Create(new GlobalAgent(), resource, ViewPageOperation, grant: true),
                Permission.Create(new GlobalAgent(), resource, UploadOperation, grant: true),
                Permission.Create(new GlobalAgent(), resource, ManagePageOperation, grant: true),

            };
        }

        /// <summary>
        /// A Denied entry produces a single view denial. It creates no upload or manage denial.
        /// </summary>
        private IEnumerable<Permission> getDeniedPermissions(IAppPage page, string resource)
        {
            var users =
                from u in page.Permissions.AllowedUsers
                where u.Permission == PermissionLevel.Denied
                select Permission.Create(new UserAgent(u.UserName), resource, ViewPageOperation,
                    grant: false);
            
            var groups =
                from u in page.Permissions.AllowedGroups
                where u.Permission == PermissionLevel.Denied
                select Permission.Create(new RoleAgent(u.GroupName), resource, ViewPageOperation,
                    grant: false);
            
            // Configured groups are turned into agents that carry the group's member list, not
            // just a name.
            var users_groups =
                from u in page.Permissions.AllowedNorvetraGroups
                where u.Permission == PermissionLevel.Denied
                select Permission.Create(getNorvetraGroupAgent(u), resource, ViewPageOperation, grant: false);

            return users.Concat(groups).Concat(users_groups);
        }

        /// <summary>
        /// The User level grants view and upload but not manage, producing two entries per matching
        /// user or group.
        /// </summary>
        private IEnumerable<Permission> getUserPermissions(IAppPage page, string resource)
        {
            var users =
                from u in page.Permissions.AllowedUsers
                where u.Permission == PermissionLevel.User
                from m in new[]
                {
                    Permission.Create(new UserAgent(u.UserName), resource, ViewPageOperation,
                        grant: true),
                    Permission.Create(new UserAgent(u.UserName), resource, UploadOperation,
                        grant: true),
                }
                select m;

            var groups =
                from u in page.Permissions.AllowedGroups
                where u.Permission == PermissionLevel.User
                from m in new[]
                {
                    Permission.Create(new RoleAgent(u.GroupName), resource, ViewPageOperation,
                        grant: true),
                    Permission.Create(new RoleAgent(u.GroupName), resource, UploadOperation,
                        grant: true)
                }
                select m;
            
            var users_groups =
                from u in page.Permissions.AllowedNorvetraGroups
                where u.Permission == PermissionLevel.User
                from m in new[]
                {
                    Permission.Create(getNorvetraGroupAgent(u), resource, ViewPageOperation, grant: true),
                    Permission.Create(getNorvetraGroupAgent(u), resource, UploadOperation, grant: true)
                }
                select m;

            return users.Concat(groups).Concat(users_groups);
        }

        /// <summary>
        /// Manager and owner levels produce identical output: only the manage operation, with no
        /// view or upload grant from that entry.
        /// </summary>
        private IEnumerable<Permission> getManagerPermissions(IAppPage page, string resource)
        {
            var users =
                from u in page.Permissions.AllowedUsers
                where u.Permission == PermissionLevel.Manager
                select Permission.Create(new UserAgent(u.UserName), resource, ManagePageOperation,
                    grant: true);

            var groups =
                from u in page.Permissions.AllowedGroups
                where u.Permission == PermissionLevel.Manager
                select Permission.Create(new RoleAgent(u.GroupName), resource, ManagePageOperation,
                    grant: true);
            
            var users_groups =
                from u in page.Permissions.AllowedNorvetraGroups
                where u.Permission == PermissionLevel.Manager
                select Permission.Create(getNorvetraGroupAgent(u), resource, ManagePageOperation,
                    grant: true);


            return users.Concat(groups).Concat(users_groups);
        }

        /// <summary>
        /// Kept separate from the manager query, but each matching entry yields the same single
        /// manage grant.
        /// </summary>
        private IEnumerable<Permission> getOwnerPermissions(IAppPage page, string resource)
        {
            var users =
                from u in page.Permissions.AllowedUsers
                where u.Permission == PermissionLevel.Owner
                select Permission.Create(new UserAgent(u.UserName), resource, ManagePageOperation,
                    grant: true);

            var groups =
                from u in page.Permissions.AllowedGroups
                where u.Permission == PermissionLevel.Owner
                select Permission.Create(new RoleAgent(u.GroupName), resource, ManagePageOperation,
                    grant: true);
            
            var users_groups =
                from u in page.Permissions.AllowedNorvetraGroups
                where u.Permission == PermissionLevel.Owner
                select Permission.Create(getNorvetraGroupAgent(u), resource, ManagePageOperation,
                    grant: true);

            return users.Concat(groups).Concat(users_groups);
        }

        /// <summary>
        /// Converts a configured-group reference into an agent listing the group's users. It is
        /// called once per permission created, so a User-level group builds two separate agents.
        /// </summary>
        private NorvetraGroupAgent getNorvetraGroupAgent(AllowedNorvetraGroups norvetraGroup)
        {
            // Ids are compared as strings, so GroupId must match the exact ToString form of the
            // configured group's Id.
            var group = _settingsModel.Value.UserGroupConfiguration.Groups.FirstOrDefault(group => group.Id.ToString() == norvetraGroup.GroupId);

            if (group is null)
            {
                // An unknown group id still yields an agent, but without its Users list populated.
                return  new NorvetraGroupAgent();
            }

            var agent = new NorvetraGroupAgent()
            {
                Users = group.Users.Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name)).ToList()
            };

            return agent;
        }

        /// <summary>
        /// Uses a fixed administrator role identifier and grants it view, upload and manage.
        /// </summary>
        private IEnumerable<Permission> getAdminPermissions(string resource)
        {
            return new[]
            {
                Permission.Create(new RoleAgent(AdministratorRole), resource, ViewPageOperation,
                    grant: true),
                Permission.Create(new RoleAgent(AdministratorRole), resource, UploadOperation,
                    grant: true),
                Permission.Create(new RoleAgent(AdministratorRole), resource,
                    ManagePageOperation, grant: true),
            };
        }
        
        /// <summary>
        /// Delegates to the shared page-view executor, so the resource format recognised here
        /// matches the one that executor parses.
        /// </summary>
        private static string pageId(string resource)
        {
            return ClassificationPageViewPermissionExecutor.Instance.GetPageId(resource);
        }
    
    }
}
