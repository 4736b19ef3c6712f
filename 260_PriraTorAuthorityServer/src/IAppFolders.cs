/*
 * Exposes read-only path strings for backups, restoration, certificates, config profiles, uploads,
 * logs, pool data, server data and a license file.
 */
namespace PriraTor.AuthorityServer;

public interface IAppFolders
{
    string BackupFolderPath { get; }
    string BackupRestorationFolderPath { get; }
    string CertificateFolder { get; }
    string CertificateFolderPath { get; }
    string ConfigProfileRoot { get; }
    string FileUploadPath { get; }
    string LogFilePath { get; }
    string LogFolderPath { get; }
    string PoolDataFilePath { get; }
    string PoolDataPath { get; }
    string ServerDataPath { get; }
    string v1LicenseFilePath { get; }
}
