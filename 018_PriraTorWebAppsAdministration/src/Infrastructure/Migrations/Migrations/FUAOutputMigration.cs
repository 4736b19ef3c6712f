/*
 * Moves each FUA page's legacy output settings into its OutputDestinations list.
 * CompletedDirectory and OutputFileName are copied into a new, enabled file-system destination
 * with a fresh Guid. The two old properties are then set to null, so only the new destination
 * holds those values. UpdateVersion records the version and saves.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload.Output;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations;

[SettingsMigration("FUAOutputMigration", "3.8.20",
    "Migrates old fua output options to new")]
public class FUAOutputMigration : ISettingsMigrationRunner
{
    private readonly SettingsManager _settingsManager;

    public FUAOutputMigration(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Run()
    {
        var fuaPages = _settingsManager.Cached.AppPages.Where(y => y is FUAPage).Cast<FUAPage>().ToList();

        foreach (var fuaPage in fuaPages)
        {
            var outputs = fuaPage.OutputDestinations;

            // The destination is built before the properties are cleared, because the object
            // initializer reads them. Reversing that order would copy nulls. A destination is
            // added even when the page had no CompletedDirectory.
            var newOutput = new FUAFileSystemOutputDestination
            {
                Id = Guid.NewGuid(),
                Enabled = true,
                OutputDirectory = fuaPage.CompletedDirectory,
                OutputFileName = fuaPage.OutputFileName
            };

            // The new destination is appended, so any destinations the page already had are kept.
            outputs.Add(newOutput);

            // Clear the properties
            fuaPage.CompletedDirectory = null;
            fuaPage.OutputFileName = null;
        }
    }

    /// <summary>
    /// Records the version and saves, which persists both the added destinations and the cleared
    /// properties.
    /// </summary>
    public async Task UpdateVersion(string version)
    {
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
}
