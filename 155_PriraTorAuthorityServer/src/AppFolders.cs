// Written for the build: resolves the server's folders and files (IAppFolders) from the data folder
// and the settings: the pool data, config profile, upload, log, certificate and backup locations.
// Relative settings are taken under the server data folder.
using PriraTor.AuthorityServer.Settings.Models;

namespace PriraTor.AuthorityServer
{
    public class AppFolders : IAppFolders
    {
        private readonly AuthorityServerContext _context;
        private readonly ServerSettings _settings;

        public AppFolders(AuthorityServerContext context, ServerSettings _settings)
        {
            _context = context;
            this._settings = _settings;
        }

        private string UnderDataPath(string path, string default_path) =>
            Path.Combine(ServerDataPath, string.IsNullOrEmpty(path) ? default_path : path);

        /// <summary>
        /// Absolute, so the folders below it can be served as files (a relative data folder is
        /// taken under the working folder).
        /// </summary>
        public string ServerDataPath => Path.GetFullPath(_context.ServerDataPath);

        public string PoolDataPath => UnderDataPath(_settings.PoolDataFolder, "LicensePools");

        public string PoolDataFilePath => Path.Combine(PoolDataPath, string.IsNullOrEmpty(_settings.PoolDataFile) ? "LicensePoolData.json" : _settings.PoolDataFile);

        /// <summary>
        /// Where a version 4.2 server kept its licence file, before licence pools.
        /// </summary>
        public string v1LicenseFilePath => Path.Combine(ServerDataPath, "Licensing", "licenses", "license.lic");

        public string ConfigProfileRoot => UnderDataPath(_settings.ConfigProfileRoot, "Profiles");

        public string FileUploadPath => UnderDataPath(_settings.FileUploadPath, "Uploads");

        public string LogFolderPath => UnderDataPath(_settings.Logging?.LogFolderPath, "Logs");

        public string LogFilePath => Path.Combine(LogFolderPath, _settings.Logging?.LogFileName ?? "PriraTor_Authority.log");

        public string CertificateFolder => "Certificates";

        public string CertificateFolderPath => Path.Combine(ServerDataPath, CertificateFolder);

        public string BackupFolderPath => Path.Combine(ServerDataPath, "Backups");

        public string BackupRestorationFolderPath => Path.Combine(BackupFolderPath, "Restore");
    }
}
