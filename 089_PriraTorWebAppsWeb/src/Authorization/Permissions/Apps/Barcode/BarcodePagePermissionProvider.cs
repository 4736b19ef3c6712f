/*
 * Builds the permission list for a barcode app page from the page's saved settings, for resources
 * whose page id is pulled out by the view executor's GetPageId. Get returns maintenance-mode
 * permissions early when maintenance is on. Otherwise it finds the page among the settings'
 * CBGPage entries and turns each allowed user, group and Norvetra group into a Permission on the
 * single view operation: denials first, then User-level and Owner-level grants. A global view
 * grant stands in when the page has no entries at all, and an administrator role grant is appended
 * to the result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.CustomBarcode;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Legacy;
using PriraTor.WebApps.Session;

namespace PriraTor.WebApps.Web.Authorization.Permissions.Apps.Barcode
{
    internal class BarcodePagePermissionProvider: ILegacyPermissionProvider
    {
        /// <summary>
        /// Read only through Value, so the settings are produced on the first call to Get or
        /// getNorvetraGroupAgent rather than at construction.
        /// </summary>
        private readonly System.Lazy<SettingsModel> _settingsModel;
	    public BarcodePagePermissionProvider( System.Lazy<SettingsModel> settingsModel )
	    {
            _settingsModel = settingsModel;
	    }

        public bool ProvidesForResource(string resource)
        {
            return pageId(resource) != null;
        }

        public IEnumerable<Permission> Get(string resource)
        {
            // Maintenance mode overrides every page entry: the page is not looked up and no
            // administrator grant is added on this path.
            if (_settingsModel.Value != null && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
            {
                return LegacyPermissionProvider.GetMaintenanceModePermissions(resource, new[] { "http://webapps.prirator.com/authorization/operations/barcode/page#view" });
            }

            var id = pageId(resource);
            var settings = _settingsModel.Value;
            // Ids are compared as strings against the text after page# in the resource; pages of
            // other types with the same id are not matched.
            var page = settings.AppPages.OfType<CBGPage>().FirstOrDefault(p => p.Id == id);
            if (page == null)
            {
                // An unknown page gets no permissions at all, not even the administrator grant.
                return Enumerable.Empty<Permission>();
            }

            // Denials are placed ahead of the User and Owner grants, and each entry's level puts
            // it in exactly one of the three groups.
            var permissions = getDeniedPermissions(page, resource)
                .Concat(getUserPermissions(page, resource))
                .Concat(getOwnerPermissions(page, resource))
                .ToList();

            // The global grant is used only when the page has no entry at any level. For example,
            // a page with a single denied user gets that denial plus the administrator grant, and
            // no global grant.
            if (!permissions.Any())
            {
                permissions = getDefaultPermissions(resource).ToList();
            }

            // Appended after the fallback check, so the administrator grant never counts as a page
            // entry.
            return permissions.Concat(getAdminPermissions(resource));
        }

        private static IEnumerable<Permission> getDefaultPermissions(string resource)
        {
            return new List<Permission>()
            {
                Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/barcode/page#view", true)
            };
        }

        /// <summary>
        /// Every Denied entry becomes a non-granting view permission. Users are keyed by user name,
        /// groups become roles by group name, and Norvetra groups are resolved to their member
        /// lists.
        /// </summary>
        private IEnumerable<Permission> getDeniedPermissions(IAppPage page, string resource)
        {
            var userDeniedPermissions = page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/barcode/page#view", false));

            var roleDeniedPermissions = page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/barcode/page#view", false));

            var norvetraGroupDeniedPermissions = page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/barcode/page#view", false));

            return userDeniedPermissions.Concat(roleDeniedPermissions).Concat(norvetraGroupDeniedPermissions);
        }

        /// <summary>
        /// Same shape as getDeniedPermissions, but User-level entries become granting permissions.
        /// </summary>
        private IEnumerable<Permission> getUserPermissions(IAppPage page, string resource)
        {
            var userPermissions = page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.User)
                .Select(p => Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/barcode/page#view", true));

            var rolePermissions = page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.User)
                .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/barcode/page#view", true));

            var norvetraGroupPermissions = page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.User)
                .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/barcode/page#view", true));
            
            return userPermissions.Concat(rolePermissions).Concat(norvetraGroupPermissions);
        }

        /// <summary>
        /// Owner-level entries grant the same view operation as User-level ones, so owners get no
        /// extra operation from this provider.
        /// </summary>
        private IEnumerable<Permission> getOwnerPermissions(IAppPage page, string resource)
        {
            var userPermissions = page.Permissions.AllowedUsers.Where(u => u.Permission == PermissionLevel.Owner)
                .Select(p => Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/barcode/page#view", true));

            var rolePermissions = page.Permissions.AllowedGroups.Where(u => u.Permission == PermissionLevel.Owner)
                .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/barcode/page#view", true));

            var norvetraGroupPermissions = page.Permissions.AllowedNorvetraGroups.Where(u => u.Permission == PermissionLevel.Owner)
                .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/barcode/page#view", true));

            return userPermissions.Concat(rolePermissions).Concat(norvetraGroupPermissions);
        }

        private NorvetraGroupAgent getNorvetraGroupAgent(AllowedNorvetraGroups norvetraGroup)
        {
            // Matches the stored GroupId against each configured group's Id converted to text.
            var group = _settingsModel.Value.UserGroupConfiguration.Groups.FirstOrDefault(group => group.Id.ToString() == norvetraGroup.GroupId);
            if (group == null)
            {
                // A group id with no match still yields a permission, but its agent has no Users
                // assigned by this code.
                return new NorvetraGroupAgent();
            }

            // Each member's id, email and name are copied into the agent at the time Get runs.
            var norvetraGroupAgent = new NorvetraGroupAgent
            {
                Users = group.Users.Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name)).ToList()
            };

            return norvetraGroupAgent;
        }

        private IEnumerable<Permission> getAdminPermissions(string resource)
        {
            return new[]
            {
                Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"), resource, "http://webapps.prirator.com/authorization/operations/barcode/page#view", true)
            };
        }

        /// <summary>
        /// Delegates to the executor's regex, so both classes agree on which resources are barcode
        /// pages.
        /// </summary>
        private static string pageId(string resource)
        {
            return BarcodePageViewPermissionExecutor.Instance.GetPageId(resource);
        }
    }
}
