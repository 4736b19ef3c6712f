/*
 * Gives non-super-admin users who hold the "notifications" permission two sub-permissions,
 * "notifications.config" and "notifications.schedule". Super admins and users without
 * "notifications" are left unchanged. UpdateVersion records the version and saves.
 */
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations;

[SettingsMigration("NotificationPermissionMigration", "3.11.0",
    "Migrates the new notification permissions")]
public class NotificationPermissionMigration : ISettingsMigrationRunner
{
    private readonly SettingsManager _settingsManager;

    public NotificationPermissionMigration(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Run()
    {
        // ToList fixes the selected users before their Permissions arrays are reassigned in the
        // loop.
        foreach (var permissions in _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess
                     .Where(y => !y.IsSuperAdmin)
                     .Where(y =>
                         y.Permissions.Any(p => p == "notifications"))
                     .ToList())
        {
            // The existing permissions stay first and the two sub-permissions are added at the
            // end. For example, ["notifications"] becomes three entries.
            var newPermissions = permissions.Permissions
                .Append("notifications.config")
                .Append("notifications.schedule").ToArray();

            permissions.Permissions = newPermissions;
        }
    }

    /// <summary>
    /// Saves the cached settings, so the extended permission arrays persist with the new version.
    /// </summary>
    public async Task UpdateVersion(string version)
    {
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
}
