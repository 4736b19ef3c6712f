// Written for the build: the backups store that the SQLite and SQL Server modules implement
// (SqliteBackupsRepository, SqlServerBackupsRepository) and the backup scheduler reads, with the
// create and update requests those repositories take.
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Database.Entities;

namespace PriraTor_Authority.Database
{
    public interface IBackupsRepository
    {
        Backup? GetBackup(int backup_id);
        IList<Backup> GetAllBackups();
        Backup? CreateBackup(CreateBackupRequest request);
        Backup? UpdateBackup(UpdateBackupRequest request);
        Backup? UpdateBackupRunTime(Backup backup);
        void SoftDeleteBackup(int backup_id);
        BackupRun? GetBackupRun(int backup_run_id);
        IList<BackupRun> GetBackupRuns(int backup_id);
        BackupRun? CreateBackupRun(BackupRun backup_run);
        bool DeleteBackupRun(BackupRun backup_run);
    }
}

namespace PriraTor.AuthorityServer.Database.Entities
{
    /// <summary>
    /// A backup as stored: its configuration and schedule are kept as JSON text.
    /// </summary>
    public class CreateBackupRequest
    {
        public string Name { get; set; }
        public string Location { get; set; }
        public string ConfigurationJson { get; set; }
        public string ScheduleConfigurationJson { get; set; }
        public string NotificationEmailAddress { get; set; }
        public bool SendSuccessEmails { get; set; }
        public int RunLimit { get; set; }
        public DateTimeOffset? NextRun { get; set; }
    }

    public class UpdateBackupRequest : CreateBackupRequest
    {
        public int Id { get; set; }
    }
}
