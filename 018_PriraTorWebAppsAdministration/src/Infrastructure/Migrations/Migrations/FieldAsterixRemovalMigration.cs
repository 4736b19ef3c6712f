/*
 * Settings migration for version 3.11.34 that clears field subheaders consisting of a single
 * asterisk on every page implementing IFieldedPage. Pages of other types are skipped, and a
 * subheader that merely contains an asterisk, such as "* required", is left unchanged. The edits
 * stay in the cached settings until UpdateVersion saves them.
 */
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations;

[SettingsMigration("FieldAsterixRemovalMigration", "3.11.34", "Removes asterixs from subheaders of fields ")]
public class FieldAsterixRemovalMigration : ISettingsMigrationRunner
{
    private readonly SettingsManager _settingsManager;

    public FieldAsterixRemovalMigration(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Run()
    {
        foreach (var field in _settingsManager.Cached.AppPages
                     .Where(y => y is IFieldedPage)
                     .Cast<IFieldedPage>()
                     .SelectMany(y => y.Fields)
                     .ToList())
        {
            if (field.SubHeader == "*")
            {
                field.SubHeader = "";
            }
        }
    }

    public async Task UpdateVersion(string version)
    {
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
}
