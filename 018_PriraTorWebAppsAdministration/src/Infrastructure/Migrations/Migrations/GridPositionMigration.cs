/*
 * Moves wide grids to the bottom position. It gathers every GridField from all pages that
 * implement IFieldedPage, and any grid with three or more columns gets GridPosition.Bottom. Grids
 * with fewer columns keep whatever position they had. UpdateVersion records the version and saves.
 */
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations;

[SettingsMigration("GridPositionMigration", "3.8.13",
    "Migrates grids to the correct position")]
public class GridPositionMigration : ISettingsMigrationRunner
{
    private readonly SettingsManager _settingsManager;

    public GridPositionMigration(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Run()
    {
        // SelectMany flattens the fields of all fielded pages into one sequence, and the GridField
        // filter then drops every other kind of field.
        var gridFields = _settingsManager.Cached.AppPages.Where(y => y is IFieldedPage).Cast<IFieldedPage>()
            .SelectMany(y => y.Fields).Where(y => y is GridField).Cast<GridField>().ToList();

        foreach (var field in gridFields)
        {
            // The threshold is inclusive. For example, 3 columns moves the grid to Bottom, while 2
            // leaves it unchanged.
            if (field.Columns.Count >= 3)
            {
                field.GridPosition = GridPosition.Bottom;
            }
        }
    }

    public async Task UpdateVersion(string version)
    {
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
}
