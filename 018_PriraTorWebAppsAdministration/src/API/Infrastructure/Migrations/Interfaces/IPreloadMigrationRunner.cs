/*
 * Contract for a migration that runs against a settings file path.
 */
namespace PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;

public interface IPreloadMigrationRunner
{
    Task Run(string settingsPath);
}
