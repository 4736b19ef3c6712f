// Written for the build: the SQLite module keeps each store in its own database file in the server
// data folder; SqliteModule asks this class for each file's path.
namespace PriraTor.AuthorityServer
{
    public class SqliteDatabasePaths
    {
        private readonly IAppFolders _appFolders;

        public SqliteDatabasePaths(IAppFolders app_folders)
        {
            _appFolders = app_folders;
        }

        private string InDataFolder(string file_name) => Path.Combine(_appFolders.ServerDataPath, file_name);

        public string AuthorityDatabasePath => InDataFolder("Authority.db");
        public string AuditDatabasePath => InDataFolder("Audit.db");
        public string BackupsDatabasePath => InDataFolder("Backups.db");
        public string TablesDatabasePath => InDataFolder("Tables.db");
        public string DiscoveryDatabasePath => InDataFolder("Discovery.db");
        public string LineItemsDatabasePath => InDataFolder("LineItems.db");
    }
}
