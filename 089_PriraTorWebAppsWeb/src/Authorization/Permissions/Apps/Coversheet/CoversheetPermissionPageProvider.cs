/*
 * Builds the legacy permission list for viewing a barcode coversheet page from a lazily loaded
 * settings model. Get returns a maintenance-mode list when the settings flag maintenance, nothing
 * for an unknown page, and a grant to everyone for pages without authentication. Otherwise it
 * returns the page's configured denials, user-level and owner-level entries, falling back to a
 * grant to everyone when none are configured. The administrator role grant is appended to every
 * list except the maintenance and unknown-page ones. NORVETRA group entries become agents carrying
 * the member list from the settings' user group configuration.
 */
using System.Collections;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.BarcodeCoversheet;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Legacy;

namespace PriraTor.WebApps.Web.Authorization.Permissions.Apps.Coversheet;

internal class CoversheetPermissionPageProvider : ILegacyPermissionProvider
{
    /// <summary>
    /// Settings load only when Get or a group lookup first needs them; ProvidesForResource never
    /// reads them.
    /// </summary>
    readonly Lazy<SettingsModel> _settingsModel;

    public CoversheetPermissionPageProvider(Lazy<SettingsModel> settingsModel)
    {
        _settingsModel = settingsModel;
    }

    #region Implementation of ILegacyPermissionProvider

    /// <summary>
    /// Only parses the resource string; a page id here does not prove the page exists, and for a
    /// missing page Get returns an empty list.
    /// </summary>
    public bool ProvidesForResource(string resource)
    {
        var pageId = (CoversheetPermissionPageProvider.pageId(resource));

        return pageId != null;
    }

    public IEnumerable<Permission> Get(string resource)
    {
        // Maintenance mode overrides all page configuration, including open pages, and the page is
        // not looked up at all.
        if (_settingsModel.Value != null && _settingsModel.Value.GeneralSettings.InMaintenanceMode)
            return LegacyPermissionProvider.GetMaintenanceModePermissions(resource,
                "http://webapps.prirator.com/authorization/operations/coversheet/page#view");

        string pageId = CoversheetPermissionPageProvider.pageId(resource);

        // Only BCGPage entries are searched, so an id belonging to another page type yields no
        // permissions.
        BCGPage? page = _settingsModel.Value.AppPages.OfType<BCGPage>().FirstOrDefault(p => p.Id == pageId);

        if (page == null)
            return Enumerable.Empty<Permission>();

        // An open page gets two entries: global view plus the administrator view grant.
        if (!page.RequiresAuthentication)
            return new List<Permission>
            {
                Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/coversheet/page#view", true)
            }.Concat(getAdminPermissions(resource));

        // Denials come first, then user-level grants, then owner-level grants; owners get the same
        // single view operation as users.
        List<Permission> permissions = getDeniedPermissions(page, resource)
            .Concat(getUserPermissions(page, resource))
            .Concat(getOwnerPermissions(page, resource))
            .ToList();

        // If at least one user, group or NORVETRA group is configured, only those entries and the
        // administrator apply, with no fallback to everyone.
        if (permissions.Any())
            return permissions.Concat(getAdminPermissions(resource));

        // Example: a page requiring authentication whose user, group and NORVETRA lists are all
        // empty gets global view plus admin.
        permissions = getDefaultPermissions(resource).ToList();

        return permissions.Concat(getAdminPermissions(resource));
    }

    /// <summary>
    /// Same single global grant as the open-page branch, used here as the fallback.
    /// </summary>
    static IEnumerable<Permission> getDefaultPermissions(string resource)
    {
        return new List<Permission>
        {
            Permission.Create(new GlobalAgent(), resource, "http://webapps.prirator.com/authorization/operations/coversheet/page#view", true)
        };
    }

    /// <summary>
    /// Each of the three level filters covers users, groups and NORVETRA groups in that order, so the
    /// order of entries within a level follows this sequence.
    /// </summary>
    IEnumerable<Permission> getDeniedPermissions(IAppPage page, string resource)
    {
        // PermissionLevel.None marks an explicit denial, so these entries are created with grant
        // set to false.
        IEnumerable<Permission> users = page.Permissions.AllowedUsers
            .Where(u => u.Permission == PermissionLevel.None)
            .Select(p => Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/coversheet/page#view", false));
        IEnumerable<Permission> groups = page.Permissions.AllowedGroups
            .Where(u => u.Permission == PermissionLevel.None)
            .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/coversheet/page#view", false));
        IEnumerable<Permission> norvetraGroups = page.Permissions.AllowedNorvetraGroups
            .Where(u => u.Permission == PermissionLevel.None)
            .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/coversheet/page#view", false));

        return users.Concat(groups).Concat(norvetraGroups);
    }

    IEnumerable<Permission> getUserPermissions(IAppPage page, string resource)
    {
        // Filtering by level puts each configured entry in at most one of the three lists.
        IEnumerable<Permission> users = page.Permissions.AllowedUsers
            .Where(u => u.Permission == PermissionLevel.User)
            .Select(p => Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/coversheet/page#view", true));
        IEnumerable<Permission> groups = page.Permissions.AllowedGroups
            .Where(u => u.Permission == PermissionLevel.User)
            .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/coversheet/page#view", true));
        IEnumerable<Permission> norvetraGroups = page.Permissions.AllowedNorvetraGroups
            .Where(u => u.Permission == PermissionLevel.User)
            .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/coversheet/page#view", true));

        return users.Concat(groups).Concat(norvetraGroups);
    }

    IEnumerable<Permission> getOwnerPermissions(IAppPage page, string resource)
    {
        // Owner entries grant the same view operation as user entries, with no extra operation.
        IEnumerable<Permission> users = page.Permissions.AllowedUsers
            .Where(u => u.Permission == PermissionLevel.Owner)
            .Select(p => Permission.Create(new UserAgent(p.UserName), resource, "http://webapps.prirator.com/authorization/operations/coversheet/page#view", true));
        IEnumerable<Permission> groups = page.Permissions.AllowedGroups
            .Where(u => u.Permission == PermissionLevel.Owner)
            .Select(p => Permission.Create(new RoleAgent(p.GroupName), resource, "http://webapps.prirator.com/authorization/operations/coversheet/page#view", true));
        IEnumerable<Permission> norvetraGroups = page.Permissions.AllowedNorvetraGroups
            .Where(u => u.Permission == PermissionLevel.Owner)
            .Select(p => Permission.Create(getNorvetraGroupAgent(p), resource, "http://webapps.prirator.com/authorization/operations/coversheet/page#view", true));

        return users.Concat(groups).Concat(norvetraGroups);
    }

    NorvetraGroupAgent getNorvetraGroupAgent(AllowedNorvetraGroups norvetraGroup)
    {
        // Ids are compared as strings, so the stored GroupId must equal the group Id's ToString
        // form exactly.
        UserGroup? userGroup = _settingsModel.Value.UserGroupConfiguration
            .Groups.FirstOrDefault(group => group.Id.ToString() == norvetraGroup.GroupId);

        // An unknown group id yields an agent built with no users assigned, instead of failing.
        if (userGroup == null) return new NorvetraGroupAgent();

        NorvetraGroupAgent agent = new NorvetraGroupAgent
        {
            Users = userGroup.Users.Select(y => new NorvetraGroupAgentUser(y.UserId, y.Email, y.Name)).ToList()
        };

        return agent;
    }
    IEnumerable<Permission> getAdminPermissions(string resource)
    {
        // The administrator role URI grants view in every list that includes this entry.
        return new Permission[] {
            Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"), resource,
                "http://webapps.prirator.com/authorization/operations/coversheet/page#view", true)
        };
    }

    /// <summary>
    /// Reuses the view executor's pattern, so both classes agree on what counts as a coversheet
    /// page resource.
    /// </summary>
    static string? pageId(string resource) => CoversheetPageViewPermissionExecutor.Instance.GetPageId(resource);

    #endregion
}
