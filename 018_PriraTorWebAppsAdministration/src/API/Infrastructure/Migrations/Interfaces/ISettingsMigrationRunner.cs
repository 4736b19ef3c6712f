/*
 * Contract for a migration that runs and then records a settings version.
 */
namespace PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;

public interface ISettingsMigrationRunner
{
    Task Run();
    Task UpdateVersion(string version);
}
