/*
 * Gathers the server's file system locations as plain strings. These are the data, certificate,
 * backup and upload folders, the config, database and pool data files, the log file and folder,
 * and a v1 license file path. Nothing here checks or combines them.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class ServerPathInfo
    {
        public string ServerDataPath { get; set; }
        public string CertificateFolderPath { get; set; }
        public string BackupFolderPath { get; set; }
        public string ConfigFilePath { get; set; }
        public string DatabasePath { get; set; }
        public string FileUploadPath { get; set; }
        public string LogFilePath { get; set; }
        public string LogFolderPath { get; set; }
        public string PoolDataFilePath { get; set; }
        public string PoolDataPath { get; set; }
        public string TablesDatabasePath { get; set; }
        public string v1LicenseFilePath { get; set; }
    }
}
