/*
 * Carries logging configuration: a level held as text, a directory size in bytes as a long, the
 * folder path, and archive options.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class LoggingSettings
    {
        public string FileLogLevel { get; set; }
        public long LoggingDirectorySizeBytes { get; set; }
        public string LogFolderPath { get; set; }

        public bool ArchiveOldFileOnStartup { get; set; }
        public int AuditDatabaseArchiveMonths { get; set; }
        public int MaxArchiveFiles { get; set; }
        public int ArchiveEvery { get; set; }
        public int ArchiveAboveSize { get; set; }
    }
}
