/*
 * Turns the settings of one forms page into the permission list that the legacy authorization
 * layer evaluates for a resource. ProvidesForResource claims a resource whenever the page-view
 * executor can extract a page id from it, and Get then looks that id up among the DFAPage entries
 * of the lazily loaded settings. Get returns one of four shapes: maintenance-mode permissions,
 * nothing for an unknown page, a lone global view deny for a disabled page, or a list built from
 * the page's users, groups and NORVETRA groups. For every enabled page found outside maintenance
 * mode, the manager, owner and fixed administrator-role grants are appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Legacy;

namespace PriraTor.WebApps.App.Forms.Authorization.Providers;

/// <summary>
/// Holds no state beyond the settings handle and builds new Permission objects on every Get call,
/// so results always reflect the settings as currently loaded.
/// </summary>
public class FormsPagePermissionProvider : ILegacyPermissionProvider
{
    /// <summary>
    /// Wrapped in Lazy so the settings are only loaded once Get or a NORVETRA group lookup needs
    /// them; ProvidesForResource never reads this field.
    /// </summary>
    private readonly Lazy<SettingsModel> _settingsModel;
    
    public FormsPagePermissionProvider(Lazy<SettingsModel> settingsModel)
    {
        _settingsModel = settingsModel;
    }

    /// <summary>
    /// Only checks that a page id can be extracted, not that a page with that id exists, so a
    /// claimed resource can still get an empty list from Get.
    /// </summary>
    public bool ProvidesForResource(string resource)
    {
        return pageId(resource) != null;
    }

    public IEnumerable<Permission> Get(string resource)
    {
        // Tested before the page lookup, so maintenance mode applies even to resources whose id
        // matches no page; the three forms-page operations are passed on for the maintenance rules
        // to handle.
        if (_settingsModel.Value != null && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
        {
            return LegacyPermissionProvider.GetMaintenanceModePermissions(
                resource,
                "http://webapps.prirator.com/authorization/operations/forms/page#view",
                "http://webapps.prirator.com/authorization/operations/forms/page#overview",
                "http://webapps.prirator.com/authorization/operations/forms/page#create");
        }
        
        var id = pageId(resource);
        // Only DFAPage entries are considered, and if two pages share the id the first one in
        // settings order wins.
        var page = _settingsModel.Value.AppPages.OfType<DFAPage>().FirstOrDefault(p => p.Id == id);

        if (page == null)
        {
            // An unknown page yields no grants and no denies from this provider, not even the
            // administrator-role grants.
            return [];
        }

        if (page.Enabled == false)
        {
            // A disabled page gets a single global view deny and nothing else, so managers, owners
            // and the administrator role receive no grants here; overview and create are not
            // mentioned at all.
            return
            [
                Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", false),
            ];
        }
        
        // In this branch entries at None or ReadOnly are not consulted, so a user set to None is
        // not denied view on a page that needs no authentication.
        if (page.RequiresAuthentication == false)
        {
            return new[]
                {
                    Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", true),
                }
                .Concat(getManagerPermissions(page, resource))
                .Concat(getOwnerPermissions(page, resource))
                .Concat(getAdminPermissions(resource));
        }
        
        // Denies come before read-only grants in the list, and ToList materializes both, so the
        // Any check and the later enumeration do not repeat the work.
        var permissions = getDeniedPermissions(page, resource)
            .Concat(getUserPermissions(page, resource))
            .ToList();

        // Fallback used only when no user, group or NORVETRA group is set to None or ReadOnly. A page
        // listing only managers or owners still gets the global view grant.
        if (!permissions.Any())
        {
            permissions = getDefaultPermissions(page, resource).ToList();
        }
        
        // Manager and owner sequences stay lazy, so their NORVETRA group lookups run when the
        // caller enumerates the result. Example: user A at ReadOnly and group G at Manager give A
        // view, then G view, overview and create, then three administrator-role grants, which is
        // seven permissions.
        return permissions
            .Concat(getManagerPermissions(page, resource))
            .Concat(getOwnerPermissions(page, resource))
            .Concat(getAdminPermissions(resource));
    }

    /// <summary>
    /// Produces the same single global view grant as the unauthenticated branch in Get.
    /// </summary>
    private static IEnumerable<Permission> getDefaultPermissions(DFAPage page, string resource)
    {
        return new[]
        {
            Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", true),
        };
    }

    /// <summary>
    /// Builds view denies for every user, group and NORVETRA group at PermissionLevel.None. Overview and
    /// create are never denied explicitly.
    /// </summary>
    private IEnumerable<Permission> getDeniedPermissions(IAppPage page, string resource)
    {
        // Each of the three lists is filtered separately, so one principal listed both as a user
        // and through a group can receive a deny and a grant from different entries.
        var users = page.Permissions.AllowedUsers
            .Where(u => u.Permission == PermissionLevel.None)
            .Select(p => Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", false));

        var groups = page.Permissions.AllowedGroups
            .Where(u => u.Permission == PermissionLevel.None)
            .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", false));

        var norvetraGroups = page.Permissions.AllowedNorvetraGroups
            .Where(u => u.Permission == PermissionLevel.None)
            .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", false));

        return users.Concat(groups).Concat(norvetraGroups);
    }

    /// <summary>
    /// Read-only entries get view only. ToList runs the NORVETRA group lookups now, so settings are read
    /// during Get rather than later.
    /// </summary>
    private IEnumerable<Permission> getUserPermissions(DFAPage page, string resource)
    {
        var users = page.Permissions.AllowedUsers
            .Where(u => u.Permission == PermissionLevel.ReadOnly)
            .Select(p => new[]
            {
                Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", true),
            })
            .SelectMany(m => m);

        var groups = page.Permissions.AllowedGroups
            .Where(u => u.Permission == PermissionLevel.ReadOnly)
            .Select(p => new[]
            {
                Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", true),
            })
            .SelectMany(m => m);

        var norvetraGroups = page.Permissions.AllowedNorvetraGroups
            .Where(u => u.Permission == PermissionLevel.ReadOnly)
            .Select(p =>
            {
                var agent = getNorvetraGroupAgent(p);
                
                return new []
                {
                    Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", true),
                };
            })
            .SelectMany(m => m);

        return users.Concat(groups).Concat(norvetraGroups).ToList();
    }

    /// <summary>
    /// Every Manager entry yields three grants, so two manager users and one manager group produce
    /// nine permissions in total.
    /// </summary>
    private IEnumerable<Permission> getManagerPermissions(DFAPage page, string resource)
    {
        var users = page.Permissions.AllowedUsers
            .Where(u => u.Permission == PermissionLevel.Manager)
            .Select(p => new[]
            {
                Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", true),
                Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#overview", true),
                Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#create", true),
            })
            .SelectMany(m => m);

        var groups = page.Permissions.AllowedGroups
            .Where(u => u.Permission == PermissionLevel.Manager)
            .Select(p => new[]
            {
                Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", true),
                Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#overview", true),
                Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#create", true),
            })
            .SelectMany(m => m);
        
        var norvetraGroups = page.Permissions.AllowedNorvetraGroups
            .Where(u => u.Permission == PermissionLevel.Manager)
            .Select(p =>
            {
                var agent = getNorvetraGroupAgent(p);
                
                return new []
                {
                    Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", true),
                    Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/forms/page#overview", true),
                    Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/forms/page#create", true),
                };
            })
            .SelectMany(m => m);

        return users.Concat(groups).Concat(norvetraGroups);
    }

    /// <summary>
    /// Selects entries at PermissionLevel.Admin and grants them the same three operations as
    /// managers; the two levels differ only in which entries they pick up.
    /// </summary>
    private IEnumerable<Permission> getOwnerPermissions(DFAPage page, string resource)
    {
        var users = page.Permissions.AllowedUsers
            .Where(u => u.Permission == PermissionLevel.Admin)
            .Select(p => new[]
            {
                Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", true),
                Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#overview", true),
                Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#create", true),
            })
            .SelectMany(m => m);

        var groups = page.Permissions.AllowedGroups
            .Where(u => u.Permission == PermissionLevel.Admin)
            .Select(p => new[]
            {
                Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", true),
                Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#overview", true),
                Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/forms/page#create", true),
            })
            .SelectMany(m => m);
        
        var norvetraGroups = page.Permissions.AllowedNorvetraGroups
            .Where(u => u.Permission == PermissionLevel.Admin)
            .Select(p =>
            {
                var agent = getNorvetraGroupAgent(p);
                
                return new []
                {
                    Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", true),
                    Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/forms/page#overview", true),
                    Permission.Create(agent, resource, "http://webapps.prirator.com/authorization/operations/forms/page#create", true),
                };
            })
            .SelectMany(m => m);

        return users.Concat(groups).Concat(norvetraGroups);
    }

    /// <summary>
    /// The administrator role receives these three operations on every enabled page, regardless of
    /// the page's own permission lists.
    /// </summary>
    private IEnumerable<Permission> getAdminPermissions(string resource)
    {
        return new[]
        {
            Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"), resource, "http://webapps.prirator.com/authorization/operations/forms/page#view", true),
            Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"), resource, "http://webapps.prirator.com/authorization/operations/forms/page#overview", true),
            Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"), resource, "http://webapps.prirator.com/authorization/operations/forms/page#create", true),
        };
    }

    private NorvetraGroupAgent getNorvetraGroupAgent(AllowedNorvetraGroups norvetraGroup)
    {
        // Matches on the string form of the settings group Id against GroupId, so the two values
        // must be formatted the same way to match; the first matching group is used.
        var settingsGroup = _settingsModel.Value.UserGroupConfiguration.Groups.FirstOrDefault(group => group.Id.ToString() == norvetraGroup.GroupId);

        if (settingsGroup == null)
        {
            // An unknown group id does not throw. It yields an agent with no Users assigned, and
            // the calling method still emits a permission for that agent.
            return new NorvetraGroupAgent();
        }
        
        // Copies the id, email and name of each member at lookup time, so later changes to the
        // settings group do not reach an agent that was already built.
        return new NorvetraGroupAgent
        {
            Users = settingsGroup.Users
                .Select(y => new NorvetraGroupAgentUser(
                    y.UserId,
                    y.Email,
                    y.Name))
                .ToList(),
        };
    }
    
    private static string pageId(string resource)
    {
        // Delegates to the shared view executor instance, so this provider and that executor agree
        // on which resources count as forms pages; a null result means the resource is not one.
        return Executors.FormsPageViewPermissionExecutor.Instance.GetPageId(resource);
    }
}
