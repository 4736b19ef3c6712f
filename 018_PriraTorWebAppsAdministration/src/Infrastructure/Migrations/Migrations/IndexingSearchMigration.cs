/*
 * Sets the RIA search box flag in general settings to false unconditionally, overwriting any
 * earlier value. UpdateVersion then records the version and saves.
 */
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations;

[SettingsMigration("IndexingSearchMigration", "3.11.19",
    "Migrates Indexing search boolean to false")]
public class IndexingSearchMigration : ISettingsMigrationRunner
{
    private readonly SettingsManager _settingsManager;

    public IndexingSearchMigration(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Run()
    {
        // No condition is checked, so installations that had the search box on also end up with it
        // off.
        _settingsManager.Cached.GeneralSettings.ShowRiaSearchBox = false;
    }

    /// <summary>
    /// Persists the flag change together with the new version through Save(true).
    /// </summary>
    public async Task UpdateVersion(string version)
    {
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
}
