// Written for the build: the one implementation of IPermissionsPostMapStrategy, which the page handlers call
// after mapping a stored page to its model (nothing implemented it). The stored permissions keep only each
// principal's id; this fills in the name (and e-mail) a person or group is shown by: a user's from their
// profile, a web-app group's from the user groups in the settings. Roles are named by their id already.
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

public class PermissionsPostMapStrategy : IPermissionsPostMapStrategy
{
    private readonly IProfileService _profileService;
    private readonly SettingsManager _settingsManager;

    public PermissionsPostMapStrategy(IProfileService profileService, SettingsManager settingsManager)
    {
        _profileService = profileService;
        _settingsManager = settingsManager;
    }

    /// <summary>
    /// Each page model keeps its permissions in a Permissions property of its own kind (users, managers,
    /// owners...); every permission list in it is filled in.
    /// </summary>
    public async Task RehydratePagePermissions(PageBase page)
    {
        var permissions = page?.GetType().GetProperty("Permissions")?.GetValue(page);
        if (permissions == null)
            return;

        foreach (var property in permissions.GetType().GetProperties().Where(p => p.PropertyType == typeof(Permission[])))
        {
            if (property.GetValue(permissions) is Permission[] list)
                await RehydrateAdminPermissions(list);
        }
    }

    public async Task RehydrateAdminPermissions(Permission[] permissions)
    {
        foreach (var principal in (permissions ?? []).Select(permission => permission.Principal).Where(principal => principal != null))
        {
            switch (principal.Type)
            {
                case "user":
                case "profile":
                    var profile = await _profileService.GetSummary(principal.Id);
                    if (profile != null)
                    {
                        principal.Name = profile.Name;
                        principal.Email = profile.Email;
                    }

                    break;
                case "norvetraGroup":
                    var group = _settingsManager.Cached.UserGroupConfiguration.Groups
                        .FirstOrDefault(g => string.Equals(g.Id.ToString(), principal.Id, StringComparison.OrdinalIgnoreCase));
                    if (group != null)
                        principal.Name = group.Name;
                    break;
            }
        }
    }
}
