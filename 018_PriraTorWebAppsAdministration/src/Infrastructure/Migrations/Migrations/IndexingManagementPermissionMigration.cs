/*
 * Gives non-super-admin users who hold "adminActions.indexingManagement" four sub-permissions:
 * preProcessing, processing, recycling and usage. Super admins are skipped, and so are users
 * without that permission. UpdateVersion records the version and saves.
 */
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations;

[SettingsMigration("IndexingManagementPermissionMigration", "3.8.12",
    "Migrates the new indexing management permissions")]
public class IndexingManagementPermissionMigration : ISettingsMigrationRunner
{
    private readonly SettingsManager _settingsManager;

    public IndexingManagementPermissionMigration(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Run()
    {
        // ToList fixes the set of matching users before their Permissions arrays are reassigned
        // inside the loop.
        foreach (var permissions in _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess
                     .Where(y => !y.IsSuperAdmin)
                     .Where(y => y.Permissions.Any(p => p == "adminActions.indexingManagement"))
                     .ToList())
        {
            // Append keeps the existing entries first and adds the four new ones after them. A new
            // array is built because the user's own array is not resized.
            var newPermissions = permissions.Permissions
                .Append("adminActions.indexingManagement.preProcessing")
                .Append("adminActions.indexingManagement.processing")
                .Append("adminActions.indexingManagement.recycling")
                .Append("adminActions.indexingManagement.usage").ToArray();

            // The user's permissions are replaced by the longer array. For example, one entry
            // becomes five.
            permissions.Permissions = newPermissions;
        }
    }

    public async Task UpdateVersion(string version)
    {
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
}
