/*
 * Settings migration for version 3.12.0 that grants the finer apppages.* permissions to every
 * non-super-admin entry holding the broad "apppages" permission. Run changes only the cached
 * settings; saving happens in UpdateVersion, which SettingsMigrator calls right after Run.
 */
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations;

[SettingsMigration("AppPagePermissionsMigration", "3.12.0", "Migrates the new app page permissions")]
public class AppPagePermissionsMigration : ISettingsMigrationRunner
{
    private readonly SettingsManager _settingsManager;

    public AppPagePermissionsMigration(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    /// <summary>
    /// The match is exact and case-sensitive, so "AppPages" or "apppages.pages" alone do not
    /// trigger it; ToList fixes the matched entries before any Permissions array is replaced.
    /// </summary>
    public async Task Run()
    {
        // if the OtherAdminUserAccess contains any permissions named "apppages" (lowercase)
        // add the new "apppages.*" permissions
        foreach (var other in _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess
                     .Where(y => !y.IsSuperAdmin)
                     .Where(y => y.Permissions.Any(p => p == "apppages"))
                     .ToList())
        {
            // Builds a new array with the six permissions after the existing ones; Append does not
            // skip entries already present.
            other.Permissions = other.Permissions.Append("apppages.pages")
                .Append("apppages.groups")
                .Append("apppages.pages.create")
                .Append("apppages.pages.delete")
                .Append("apppages.defaults")
                .Append("apppages.pages.editall")
                .ToArray();
        }
    }

    public async Task UpdateVersion(string version)
    {
        // Storing the version and saving also persists the permission changes Run made.
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
}
