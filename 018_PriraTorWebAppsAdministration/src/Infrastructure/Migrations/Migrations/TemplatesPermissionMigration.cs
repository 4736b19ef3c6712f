/*
 * Gives non-super-admin users who hold the "templates" permission four sub-permissions: email,
 * html, digest and intray. Super admins and users without "templates" are left unchanged.
 * UpdateVersion records the version and saves.
 */
using System.Linq;
using System.Threading.Tasks;

using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations;

[SettingsMigration("TemplatesPermissionMigration", "3.11.20",
    "Migrates the new Templates sub permissions")]
public class TemplatesPermissionMigration : ISettingsMigrationRunner
{
    private readonly SettingsManager _settingsManager;

    public TemplatesPermissionMigration(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Run()
    {
        // Users are filtered by an exact match on "templates" and materialised with ToList before
        // any array is replaced.
        foreach (var permissions in _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess
                     .Where(y => !y.IsSuperAdmin)
                     .Where(y => y.Permissions.Any(p => p == "templates"))
                     .ToList())
        {
            // The four sub-permissions are appended after the existing entries. For example,
            // ["templates"] becomes ["templates", "templates.email", "templates.html",
            // "templates.digest", "templates.intray"].
            var newPermissions = permissions.Permissions
                .Append("templates.email")
                .Append("templates.html")
                .Append("templates.digest")
                .Append("templates.intray").ToArray();

            permissions.Permissions = newPermissions;
        }
    }

    /// <summary>
    /// Stamps the version and saves, which writes the updated permission arrays to storage.
    /// </summary>
    public async Task UpdateVersion(string version)
    {
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
}
