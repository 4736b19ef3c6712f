// Missing from the shipped parts: the settings migrator the web app's bootstrap (089) runs on
// start, before the settings are loaded (preload: on the raw settings file) and after (postload).
using System.Threading.Tasks;

namespace PriraTor.WebApps.SettingsMigration
{
    public interface ISettingsMigrator
    {
        Task RunPreloadMigrations();

        Task RunPostloadMigrations();
    }
}
