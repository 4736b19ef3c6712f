/*
 * Moves RIA pages to the import-configuration model and marks hidden fields to submit their
 * values. Run first calls MigrateFieldHidden. It then derives a polling frequency from the queue
 * scanner interval. Finally it replaces each RIA page's Imports with one file-system import built
 * from that page's pending directory, metadata XPath and metadata requirement. UpdateVersion
 * records the version and saves.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports.Cleanups;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations;

[SettingsMigration("IndexingImportMigration", "3.10.0",
    "Migrates old ria import options to new")]
public class IndexingImportMigration : ISettingsMigrationRunner
{
    private readonly SettingsManager _settingsManager;

    public IndexingImportMigration(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Run()
    {
        await MigrateFieldHidden();
        
        var riaPages = _settingsManager.Cached.AppPages.Where(y => y is RIAPage).Cast<RIAPage>().ToList();

        // The frequency stays 1 unless the interval exceeds 60. Above that, the interval is
        // divided by 60 and rounded with Math.Round's default to-even midpoint rule. For example,
        // 90 gives 1.5 and rounds to 2, 150 gives 2.5 and rounds to 2, and 210 gives 3.5 and
        // rounds to 4.
        var defaultFrequencyMins = 1;
        if (_settingsManager.Cached.GeneralSettings.QueueScannerInterval > 60)
        {
            defaultFrequencyMins = (int)Math.Round(_settingsManager.Cached.GeneralSettings.QueueScannerInterval / 60.0);
        }

        foreach (var riaPage in riaPages)
        {
            // Every RIA page receives the same frequency. Each import uses a delete cleanup and a
            // target configuration with AdvancedMode off.
            var fileSystemImport = new FileSystemImportConfiguration
            {
                Name = "File System",
                Cleanup = new DeleteCleanupConfiguration(),
                FrequencyMinutes = defaultFrequencyMins,
                ImportDirectory = riaPage.PendingDirectory,
                MetadataXPath = riaPage.ExistingFieldsBasePath,
                RequireImportMetadata = riaPage.RequireImportMetadata,
                TargetConfiguration = new TargetConfiguration
                {
                    AdvancedMode = false
                }
            };

            // A new one-element array is assigned, so any imports the page already had are
            // replaced rather than added to.
            riaPage.Imports = new ImportConfiguration[] { fileSystemImport };
        }
    }

    /// <summary>
    /// Picks every field whose Hidden flag is set, across all fielded pages, and turns on
    /// SubmitHiddenFieldValue for each one.
    /// </summary>
    private async Task MigrateFieldHidden()
    {
        var hiddenFields = _settingsManager.Cached.AppPages.Where(y => y is IFieldedPage)
            .Cast<IFieldedPage>().SelectMany(y => y.Fields).Where(y => y.Hidden).ToList();

        foreach (var hiddenField in hiddenFields)
        {
            // FieldVisibilitySettings is filled in when null, since the next line dereferences it.
            if (hiddenField.FieldVisibilitySettings == null)
            {
                hiddenField.FieldVisibilitySettings = new FieldVisibilitySettings();
            }
            
            hiddenField.FieldVisibilitySettings.SubmitHiddenFieldValue = true;
        }
    }

    /// <summary>
    /// Saves the cached settings with the new version, which persists both the field changes and
    /// the new imports.
    /// </summary>
    public async Task UpdateVersion(string version)
    {
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
}
