/*
 * Adds the classification entry to the navigation menu when the cached settings lack one, copying
 * it from the NavMenuSettings defaults. UpdateVersion then records the version and saves.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using PriraTor.WebApps.Administration.Infrastructure.Models;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations;

[SettingsMigration("ClassificationMigration", "3.11.0",
    "Adds classification menu")]
internal class ClassificationMigration : ISettingsMigrationRunner
{
    private readonly SettingsManager _settingsManager;

    public ClassificationMigration(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Run()
    {
        // The Any check means that running the migration again adds no second classification item
        // when one already exists.
        if (!_settingsManager.Cached.GeneralSettings.NavMenuSettings.NavMenuItems.Any(y => y.Type == NavMenuItemType.CLASSIFICATION))
        {
            var defaults = NavMenuSettings.Default.NavMenuItems;
            // Only the first default item of type CLASSIFICATION is copied, and it goes at the end
            // of the existing menu items.
            _settingsManager.Cached.GeneralSettings.NavMenuSettings.NavMenuItems.Add(defaults.Where(y => y.Type == NavMenuItemType.CLASSIFICATION).FirstOrDefault());
        }
    }

    /// <summary>
    /// Stamps the new version on the cached settings and saves them, which persists the menu change
    /// made in Run.
    /// </summary>
    public async Task UpdateVersion(string version)
    {
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
}
