/*
 * Answers permission queries for indexing pages: ProvidesForResource claims a resource when a page
 * id can be taken from it, and Get turns that page's settings into a list of allow and deny
 * entries. Get checks things in a fixed order: maintenance mode, then the page lookup, then the
 * enabled flag, and only after these the per-setting permission levels. Denied and read-only
 * settings form the base list, which falls back to a global view grant when it is empty. Moderate,
 * owner and administrator grants are appended after that base list. Every method reads its
 * settings from one lazily loaded settings model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.App.Indexing.Authorization.Executors;
using PriraTor.WebApps.Authorization.Legacy;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

namespace PriraTor.WebApps.App.Indexing.Authorization.Providers 
{
    /// <summary>
    /// Builds view, search, overview and manage permissions for indexing pages from per-user,
    /// per-role and per-NORVETRA-group settings. Administrators always get all four operations unless
    /// the page is disabled or maintenance mode applies.
    /// </summary>
    public class IndexingPagePermissionProvider : ILegacyPermissionProvider 
    {
        /// <summary>
        /// These operation identifiers are attached to every entry. The four page operations are
        /// also the set handed to the maintenance-mode helper, so a new operation has to be added
        /// there as well to be covered in maintenance mode.
        /// </summary>
        private const string ViewOperation = "http://webapps.prirator.com/authorization/operations/indexing/page#view";
        private const string OverviewOperation = "http://webapps.prirator.com/authorization/operations/indexing/page#overview";
        private const string ManageOperation = "http://webapps.prirator.com/authorization/operations/indexing/page#manage";
        private const string SearchOperation = "http://webapps.prirator.com/authorization/operations/indexing/page#search";
        /// <summary>
        /// Used only by getAdminPermissions, so the administrator grants are tied to this role
        /// agent and not to any page setting.
        /// </summary>
        private const string AdministratorRole = "http://norvetra.prirator.com.au/security/roles/administrator";

        /// <summary>
        /// The settings are loaded on the first read of Value, and Lazy returns that same instance
        /// afterwards. The repeated Value reads in Get and getNorvetraGroupAgent therefore all see
        /// one settings model.
        /// </summary>
        private readonly Lazy<SettingsModel> _settingsModel;

        public IndexingPagePermissionProvider(Lazy<SettingsModel> settingsModel)
        {
            _settingsModel = settingsModel;
        }

        public bool ProvidesForResource(string resource)
        {
            // A resource is claimed whenever the executor can take a page id from it. Whether a
            // page with that id exists is checked only in Get, so a claimed resource can still
            // yield no entries.
            return pageId(resource) != null;
        }

        public IEnumerable<PriraTor.WebApps.Authorization.Permission> Get(string resource)
        {
            // Maintenance mode is checked before the page lookup, so it applies even to page ids
            // that have no configured page. A null settings model skips this check, and the page
            // lookup below then finds no page.
            if (_settingsModel.Value != null && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
            {
                // All four operations go to the shared maintenance helper. None of the page's own
                // settings or the administrator grants are added in this branch.
                return LegacyPermissionProvider.GetMaintenanceModePermissions(resource,
                    new[]
                    {
                        ViewOperation,
                        OverviewOperation,
                        ManageOperation,
                        SearchOperation
                    });
            }

            var id = pageId(resource);

            // Only RIAPage entries among the app pages are searched. If several of them share the
            // id, the first one wins.
            var page = _settingsModel.Value == null
                ? null
                : _settingsModel.Value.AppPages.OfType<RIAPage>().FirstOrDefault(p => p.Id == id);

            // A missing page gives an empty result, so in this case no entries are built at all,
            // administrator ones included.
            if (page == null)
            {
                return Enumerable.Empty<PriraTor.WebApps.Authorization.Permission>();               
            }

            // A disabled page yields one deny-view entry for every agent and nothing else.
            // Moderate, owner and administrator grants are not built here.
            if (!page.Enabled)
            {
                return new[] { PriraTor.WebApps.Authorization.Permission.Create(new GlobalAgent(), resource, ViewOperation, false) };
            }

            // Deny entries come first in the list, and they cover only view. Moderate and owner
            // settings are not counted for the fallback. For example, a page whose only setting is
            // one Moderate user gets an empty base list, so the global view grant is added along
            // with that user's four grants. One Denied user and nothing else makes the list
            // non-empty, so no global view grant is added and the result holds one deny entry plus
            // the administrator grants.
            var permission = getDeniedPermissions(page, resource).Concat(getUserPermissions(page, resource)).ToList();

            if (!permission.Any())
            {
                // The default is view for every agent. Search is not part of it, so with no user,
                // group or NORVETRA group entries anyone can view the page but not search it.
                permission = getDefaultPermissions(page, resource).ToList();
            }

            // Only the base list is materialised. The manager, owner and administrator parts stay
            // lazy, so they and their NORVETRA group lookups run each time the caller enumerates
            // the result. Example: one read-only user and one moderate group give 2 + 4 + 4 = 10
            // entries.
            return permission
                .Concat(getManagerPermissions(page, resource))
                .Concat(getOwnerPermissions(page, resource))
                .Concat(getAdminPermissions(resource));
        }

        private static IEnumerable<PriraTor.WebApps.Authorization.Permission> getDefaultPermissions(RIAPage page, string resource)
        {
            // Returns a new list with one global allow-view entry. It is used only when there are
            // no denied or read-only entries.
            return new List<PriraTor.WebApps.Authorization.Permission> { PriraTor.WebApps.Authorization.Permission.Create(new GlobalAgent(), resource, ViewOperation, true) };
        }

        private IEnumerable<PriraTor.WebApps.Authorization.Permission> getDeniedPermissions(IAppPage page, string resource)
        {

            // Each setting at the Denied level becomes one deny entry for the view operation.
            // Users map to user agents, and groups map to role agents by group name.
            var userPermissions = page.Permissions.AllowedUsers
                .Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => PriraTor.WebApps.Authorization.Permission.Create(new UserAgent(p.UserName), resource, ViewOperation, false));

            var groupPermissions = page.Permissions.AllowedGroups
                .Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(p.GroupName), resource, ViewOperation, false));

            // getNorvetraGroupAgent runs once per denied NORVETRA group. It copies that group's
            // members at the moment this sequence is enumerated.
            var norvetraGroupPermissions = page.Permissions.AllowedNorvetraGroups
                .Where(u => u.Permission == PermissionLevel.Denied)
                .Select(p => PriraTor.WebApps.Authorization.Permission.Create(getNorvetraGroupAgent(p), resource, ViewOperation, false));

            // The result stays lazy; the ToList in Get enumerates it exactly once.
            return userPermissions.Concat(groupPermissions).Concat(norvetraGroupPermissions);
        }

        /// <summary>
        /// Read-only grants view and search, two entries per user, group or NORVETRA group. The result
        /// is materialised with ToList, so the Any check in Get does not build these entries a
        /// second time.
        /// </summary>
        private IEnumerable<PriraTor.WebApps.Authorization.Permission> getUserPermissions(RIAPage page, string resource)
        {

            var userPermissions = page.Permissions.AllowedUsers
                .Where(u => u.Permission == PermissionLevel.ReadOnly)
                .Select(p => new[]
                {
                    PriraTor.WebApps.Authorization.Permission.Create(new UserAgent(p.UserName), resource, ViewOperation, true),
                    PriraTor.WebApps.Authorization.Permission.Create(new UserAgent(p.UserName), resource, SearchOperation, true)
                })
                .SelectMany(m => m);

            var groupPermissions = page.Permissions.AllowedGroups
                .Where(u => u.Permission == PermissionLevel.ReadOnly)
                .Select(p => new[]
                {
                    PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(p.GroupName), resource, ViewOperation, true),
                    PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(p.GroupName), resource, SearchOperation, true)
                })
                .SelectMany(m => m);

            var norvetraGroupPermissions = page.Permissions.AllowedNorvetraGroups
                .Where(u => u.Permission == PermissionLevel.ReadOnly)
                .Select(p =>
                {
                    // One agent is built per group and shared by its view and search entries, so
                    // the group's members are looked up once per group rather than once per entry.
                    var agent = getNorvetraGroupAgent(p);
                    return new[]
                    {
                        PriraTor.WebApps.Authorization.Permission.Create(agent, resource, ViewOperation, true),
                        PriraTor.WebApps.Authorization.Permission.Create(agent, resource, SearchOperation, true)
                    };
                })
                .SelectMany(m => m);

            return userPermissions.Concat(groupPermissions).Concat(norvetraGroupPermissions).ToList();
        }

        private IEnumerable<PriraTor.WebApps.Authorization.Permission> getManagerPermissions(RIAPage page, string resource)
        {
            // Moderate maps to all four operations for each user, group and NORVETRA group, the
            // same set getOwnerPermissions grants. These entries are added even when the base list
            // fell back to the default view.
            var userPermissions = page.Permissions.AllowedUsers
                .Where(u => u.Permission == PermissionLevel.Moderate)
                .Select(p => new[]
                {
                    PriraTor.WebApps.Authorization.Permission.Create(new UserAgent(p.UserName), resource, OverviewOperation, true),
                    PriraTor.WebApps.Authorization.Permission.Create(new UserAgent(p.UserName), resource, SearchOperation, true),
                    PriraTor.WebApps.Authorization.Permission.Create(new UserAgent(p.UserName), resource, ViewOperation, true),
                    PriraTor.WebApps.Authorization.Permission.Create(new UserAgent(p.UserName), resource, ManageOperation, true)
                })
                .SelectMany(m => m);

            var groupPermissions = page.Permissions.AllowedGroups
                .Where(u => u.Permission == PermissionLevel.Moderate)
                .Select(p => new[]
                {
                    PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(p.GroupName), resource, OverviewOperation, true),
                    PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(p.GroupName), resource, SearchOperation, true),
                    PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(p.GroupName), resource, ViewOperation, true),
                    PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(p.GroupName), resource, ManageOperation, true)
                })
                .SelectMany(m => m);

            var norvetraGroupPermissions = page.Permissions.AllowedNorvetraGroups
                .Where(u => u.Permission == PermissionLevel.Moderate)
                .Select(p =>
                {
                    var agent = getNorvetraGroupAgent(p);
                    return new[]
                    {
                        PriraTor.WebApps.Authorization.Permission.Create(agent, resource, OverviewOperation, true),
                        PriraTor.WebApps.Authorization.Permission.Create(agent, resource, SearchOperation, true),
                        PriraTor.WebApps.Authorization.Permission.Create(agent, resource, ViewOperation, true),
                        PriraTor.WebApps.Authorization.Permission.Create(agent, resource, ManageOperation, true)
                    };
                })
                .SelectMany(m => m);

            return userPermissions.Concat(groupPermissions).Concat(norvetraGroupPermissions);
        }

        private IEnumerable<PriraTor.WebApps.Authorization.Permission> getOwnerPermissions(RIAPage page, string resource)
        {
            // Owner settings are built the same way as Moderate ones, with four allow entries per
            // setting. A setting at the Owner level is picked up only here.
            var userPermissions = page.Permissions.AllowedUsers
                .Where(u => u.Permission == PermissionLevel.Owner)
                .Select(p => new[]
                {
                     PriraTor.WebApps.Authorization.Permission.Create(new UserAgent(p.UserName), resource, OverviewOperation, true),
                     PriraTor.WebApps.Authorization.Permission.Create(new UserAgent(p.UserName), resource, SearchOperation, true),
                     PriraTor.WebApps.Authorization.Permission.Create(new UserAgent(p.UserName), resource, ViewOperation, true),
                     PriraTor.WebApps.Authorization.Permission.Create(new UserAgent(p.UserName), resource, ManageOperation, true)
                })
                .SelectMany(m => m);

            var groupPermissions = page.Permissions.AllowedGroups
                .Where(u => u.Permission == PermissionLevel.Owner)
                .Select(p => new[]
                {
                     PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(p.GroupName), resource, OverviewOperation, true),
                     PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(p.GroupName), resource, SearchOperation, true),
                     PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(p.GroupName), resource, ViewOperation, true),
                     PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(p.GroupName), resource, ManageOperation, true)
                })
                .SelectMany(m => m);

            var norvetraGroupPermissions = page.Permissions.AllowedNorvetraGroups
                .Where(u => u.Permission == PermissionLevel.Owner)
                .Select(p =>
                {
                    var agent = getNorvetraGroupAgent(p);
                    return new[]
                    {
                        PriraTor.WebApps.Authorization.Permission.Create(agent, resource, OverviewOperation, true),
                        PriraTor.WebApps.Authorization.Permission.Create(agent, resource, SearchOperation, true),
                        PriraTor.WebApps.Authorization.Permission.Create(agent, resource, ViewOperation, true),
                        PriraTor.WebApps.Authorization.Permission.Create(agent, resource, ManageOperation, true)
                    };
                })
                .SelectMany(m => m);

            return userPermissions.Concat(groupPermissions).Concat(norvetraGroupPermissions);
        }

        private IEnumerable<PriraTor.WebApps.Authorization.Permission> getAdminPermissions(string resource)
        {
            // Builds a new array of four allow entries for the administrator role on every call,
            // regardless of the page's settings. Get appends it only once the page exists and is
            // enabled.
            return new[]
            {
                PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(AdministratorRole), resource, OverviewOperation, true),
                PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(AdministratorRole), resource, SearchOperation, true),
                PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(AdministratorRole), resource, ViewOperation, true),
                PriraTor.WebApps.Authorization.Permission.Create(new RoleAgent(AdministratorRole), resource, ManageOperation, true)
            };
        }

        /// <summary>
        /// NORVETRA groups are matched by comparing the configured group's Id, turned to a string, with
        /// GroupId as written. Any difference in text form, such as letter case, means no match.
        /// </summary>
        private NorvetraGroupAgent getNorvetraGroupAgent(AllowedNorvetraGroups norvetraGroup)
        {
            // This needs a non-null settings model. It is only reached after Get has found a page,
            // and finding a page already requires one.
            var userGroup = _settingsModel.Value.UserGroupConfiguration.Groups
                .FirstOrDefault(group => group.Id.ToString() == norvetraGroup.GroupId);

            // A group id with no match yields an agent with no users assigned. The entries built
            // from that agent still appear in the result.
            if (userGroup == null)
                return new NorvetraGroupAgent();

            // Members are copied into a new list of agent users, each with id, email and name, in
            // the order the configuration holds them.
            return new NorvetraGroupAgent {
                Users = userGroup.Users
                    .Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name))
                    .ToList()
            };
        }

        private static string pageId(string resource)
        {
            // ProvidesForResource and Get both go through this method, so they agree on which page
            // a resource names. A null id means the resource is not treated as an indexing page.
            return IndexingPageViewPermissionExecutor.Instance.GetPageId(resource);
        }
    }
}
