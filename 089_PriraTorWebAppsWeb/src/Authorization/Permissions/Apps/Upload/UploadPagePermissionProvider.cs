/*
 * Builds the permission set for viewing an upload page, for any resource string from which the
 * shared UploadPageViewPermissionExecutor can extract a page id. Get reads the lazily loaded
 * settings: in maintenance mode it hands off to the legacy maintenance permissions. Otherwise it
 * finds the matching FUAPage and turns each user, group and Norvetra group entry into an allow or
 * deny for the view operation, according to that entry's level. Denies come first, then HasAccess,
 * then IsOwner entries. If there are none, a global allow is used instead, and once the page is
 * found an administrator-role allow is added last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Legacy;

namespace PriraTor.WebApps.Web.Authorization.Permissions.Apps.Upload;

internal class UploadPagePermissionProvider : ILegacyPermissionProvider
{
    /// <summary>
    /// Settings are resolved only on first access to Value, and that one instance is shared by Get
    /// and by the group-agent lookup.
    /// </summary>
    private readonly Lazy<SettingsModel> _settingsModel;

    public UploadPagePermissionProvider(Lazy<SettingsModel> settingsModel)
    {
        _settingsModel = settingsModel;
    }

    /// <summary>
    /// Uses the same id parser as Get, so this provider claims a resource exactly when Get can
    /// derive a page id from it.
    /// </summary>
    public bool ProvidesForResource(string resource)
    {
        return pageId(resource) != null;
    }

    public IEnumerable<Permission> Get(string resource)
    {
        // Maintenance mode bypasses every page-level entry and passes only the view operation to
        // the legacy maintenance rules.
        if (_settingsModel.Value != null && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
        {
            return LegacyPermissionProvider.GetMaintenanceModePermissions(resource, new []
            {
                "http://webapps.prirator.com/authorization/operations/upload/page#view"
            });
        }
        
        var id = pageId(resource);
        
        var pageSettings = _settingsModel.Value;

        var page = pageSettings.AppPages
            .OfType<FUAPage>()
            .FirstOrDefault(p => p.Id == id);

        // A resource whose id matches no upload page gets an empty list, without the administrator
        // allow.
        if (page == null) return [];

        // ToList materialises the lazy queries once, so Any and the later Concat don't run them
        // again. For example, a page whose only entry is one denied user yields a single deny, so
        // no default allow is added and only the administrator allow follows.
        var permissions = getDeniedPermissions(page, resource)
            .Concat(getUserPermissions(page, resource))
            .Concat(getOwnerPermissions(page, resource))
            .ToList();

        // The global allow is used only when no entry has any of the three handled levels; entries
        // with any other level don't count.
        if (!permissions.Any())
        {
            permissions = getDefaultPermissions(resource).ToList();
        }

        return permissions.Concat(getAdminPermissions(resource));
    }

    private static IEnumerable<Permission> getDefaultPermissions(string resource)
    {
        return new List<Permission>()
        {
            Permission.Create(new GlobalAgent(), 
                resource,
                "http://webapps.prirator.com/authorization/operations/upload/page#view", true)
        };
    }

    /// <summary>
    /// Each DoesNotHaveAccess entry becomes a view permission with the allow flag false, from each
    /// of the three lists in turn.
    /// </summary>
    private IEnumerable<Permission> getDeniedPermissions(IAppPage page, string resource)
    {
        var denyUsers = page.Permissions.AllowedUsers
            .Where(u => u.Permission == PermissionLevel.DoesNotHaveAccess)
            .Select(p =>
                Permission.Create(new UserAgent(p.UserName), resource,
                    "http://webapps.prirator.com/authorization/operations/upload/page#view", false));

        var denyGroups = page.Permissions.AllowedGroups
            .Where(u => u.Permission == PermissionLevel.DoesNotHaveAccess)
            .Select(p =>
                Permission.Create(new RoleAgent(p.GroupName), resource,
                    "http://webapps.prirator.com/authorization/operations/upload/page#view",
                    false));

        // The group agent is built from configured group members instead of from a name.
        var denyNorvetraGroups = page.Permissions.AllowedNorvetraGroups
            .Where(u => u.Permission == PermissionLevel.DoesNotHaveAccess)
            .Select(p =>
                Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/upload/page#view",
                    false));

        return denyUsers.Concat(denyGroups).Concat(denyNorvetraGroups);
    }

    private IEnumerable<Permission> getUserPermissions(IAppPage page, string resource)
    {
        var allowedUsers = page.Permissions.AllowedUsers
            .Where(u => u.Permission == PermissionLevel.HasAccess)
            .Select(p =>
                Permission.Create(new UserAgent(p.UserName), resource,
                    "http://webapps.prirator.com/authorization/operations/upload/page#view",
                    true));

        var allowedGroups = page.Permissions.AllowedGroups
            .Where(u => u.Permission == PermissionLevel.HasAccess)
            .Select(p =>
                Permission.Create(new RoleAgent(p.GroupName), resource,
                    "http://webapps.prirator.com/authorization/operations/upload/page#view",
                    true));

        var allowedNorvetraGroups = page.Permissions.AllowedNorvetraGroups
            .Where(u => u.Permission == PermissionLevel.HasAccess)
            .Select(p =>
                Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/upload/page#view",
                    true));
        
        return allowedUsers.Concat(allowedGroups).Concat(allowedNorvetraGroups);
    }

    /// <summary>
    /// Owners receive exactly the same view allow as HasAccess entries; they are gathered
    /// separately only by level.
    /// </summary>
    private IEnumerable<Permission> getOwnerPermissions(IAppPage page, string resource)
    {
        var allowedUsers = page.Permissions.AllowedUsers
            .Where(u => u.Permission == PermissionLevel.IsOwner)
            .Select(p =>
                Permission.Create(new UserAgent(p.UserName), resource,
                    "http://webapps.prirator.com/authorization/operations/upload/page#view",
                    true));

        var allowedGroups = page.Permissions.AllowedGroups
            .Where(u => u.Permission == PermissionLevel.IsOwner)
            .Select(p =>
                Permission.Create(new RoleAgent(p.GroupName), resource,
                    "http://webapps.prirator.com/authorization/operations/upload/page#view",
                    true));

        var allowedNorvetraGroups = page.Permissions.AllowedNorvetraGroups
            .Where(u => u.Permission == PermissionLevel.IsOwner)
            .Select(p =>
                Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/upload/page#view",
                    true));
        
        return allowedUsers.Concat(allowedGroups).Concat(allowedNorvetraGroups);
    }

    /// <summary>
    /// Matches by comparing the configured group's Id, as a string, with the entry's GroupId. An
    /// unmatched id yields an agent with no users set, while the permission is still emitted.
    /// </summary>
    private NorvetraGroupAgent getNorvetraGroupAgent(AllowedNorvetraGroups norvetraGroup)
    {
        var group = _settingsModel.Value.UserGroupConfiguration.Groups.FirstOrDefault(group => group.Id.ToString() == norvetraGroup.GroupId);

        if (group == null)
        {
            return new NorvetraGroupAgent();
        }
        
        var agent = new NorvetraGroupAgent
        {
            Users = group.Users.Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name)).ToList(),
        };

        return agent;
    }

    private IEnumerable<Permission> getAdminPermissions(
        string resource)
    {
        return new[]
        {
            Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"),
                resource, "http://webapps.prirator.com/authorization/operations/upload/page#view", true)
        };
    }

    /// <summary>
    /// A null result means the resource is not an upload page resource, which is what
    /// ProvidesForResource tests.
    /// </summary>
    private static string pageId(string resource)
    {
        return UploadPageViewPermissionExecutor.Instance.GetPageId(resource);
    }
}
