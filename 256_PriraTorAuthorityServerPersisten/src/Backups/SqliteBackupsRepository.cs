/*
 * Implements IBackupsRepository over SqliteBackupsDbContext, converting between contract objects
 * and DTO rows through Mapper.Map. Reads use EF Core lookups and LINQ. Inserts and the
 * configuration update go through EF inside an explicit transaction. Run-time updates, soft
 * deletes and run deletes send raw SQL through Dapper on the context's own connection, passing the
 * EF transaction so the SQL runs inside it. Failures are logged and rolled back. The create,
 * update and run-time methods rethrow, SoftDeleteBackup only logs, and CreateBackupRun and
 * DeleteBackupRun report failure by returning null or false.
 */
using Dapper;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Database.Entities;
using PriraTor.AuthorityServer.Persistence.Sqlite.Backups.Models;
using PriraTor_Authority.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Backups
{
    public class SqliteBackupsRepository : IBackupsRepository
    {
        private readonly ILogger _logger;
        private readonly SqliteBackupsDbContext _dbContext;

        public SqliteBackupsRepository(SqliteBackupsDbContext db_context, ILogger<SqliteBackupsRepository> logger)
        {
            _logger = logger;
            _dbContext = db_context;
        }

        /// <summary>
        /// Get an individual Backup
        /// </summary>
        /// <param name="backup_id"></param>
        /// <returns></returns>
        public Backup GetBackup(int backup_id)
        {
            // Find looks up by primary key and returns null when no row exists. Deleted is not
            // checked, so a soft-deleted backup is still returned here.
            var backup_dto = _dbContext.Backups.Find(backup_id);

            if (backup_dto != null)
            {
                return Mapper.Map(backup_dto);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Get all Backup
        /// </summary>
        /// <returns></returns>
        public IList<Backup> GetAllBackups()
        {
            // Deleted == false becomes Deleted = 0 in SQL, so only rows holding 0 come back and
            // NULL rows are excluded. AsEnumerable moves the mapping to memory so Mapper.Map is
            // not translated to SQL.
            var inDb = _dbContext.Backups
                .Where(i => i.Deleted == false)
                .AsEnumerable<BackupDto>()
                .Select(Mapper.Map)
                .ToArray<Backup>();

            return inDb;
        }

        /// <summary>
        /// Create a new Backup
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Backup CreateBackup(CreateBackupRequest request)
        {
            _logger.LogInformation("Create backup: '{0}'", request.Name);
            // The insert is committed only after SaveChanges succeeds; any exception reaches the
            // catch before Commit.
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    // Deleted, LastRunSuccessful and Created are left unset so their column
                    // defaults (0, 0 and CURRENT_TIMESTAMP) fill them. NextRun is converted to
                    // UTC: 10:00 at +02:00 is stored as 08:00, and a null offset stays null.
                    var dto = new BackupDto()
                    {
                        Name = request.Name,
                        Location = request.Location,
                        ConfigurationJson = request.ConfigurationJson,
                        ScheduleConfigurationJson = request.ScheduleConfigurationJson,
                        NotificationEmailAddress = request.NotificationEmailAddress,
                        SendSuccessEmails = request.SendSuccessEmails,
                        RunLimit = request.RunLimit,
                        NextRun = request.NextRun?.UtcDateTime
                    };

                    _dbContext.Backups.Add(dto);
                    _dbContext.SaveChanges();

                    transaction.Commit();

                    // The result is mapped from dto after SaveChanges, so it reflects whatever EF
                    // wrote back to the entity during the insert.
                    return Mapper.Map(dto);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error creating backup " + request.Name + ": " + ex.Message);
                    transaction.Rollback();
                    // The bare throw keeps the original stack trace after the rollback.
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates a backups configuration information. Your status etc... cant
        /// be updated using this method.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Backup UpdateBackup(UpdateBackupRequest request)
        {

            _logger.LogInformation("Updating backup {0} run time", request.Name);
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    // If request.Id has no row, Find returns null and the next assignment throws.
                    // That exception is logged, rolled back and rethrown.
                    var existing_backup = _dbContext.Backups.Find(request.Id);
                    existing_backup.Name = request.Name;
                    existing_backup.Location = request.Location;
                    existing_backup.ConfigurationJson = request.ConfigurationJson;
                    existing_backup.ScheduleConfigurationJson = request.ScheduleConfigurationJson;
                    existing_backup.NotificationEmailAddress = request.NotificationEmailAddress;
                    existing_backup.SendSuccessEmails = request.SendSuccessEmails;
                    existing_backup.RunLimit = request.RunLimit;
                    // Deleted, LastRunSuccessful, LastCompleted and Created are not touched here,
                    // so status changes have to go through UpdateBackupRunTime or
                    // SoftDeleteBackup.
                    existing_backup.NextRun = request.NextRun?.UtcDateTime;

                    // Update marks the whole entity as modified, so every mapped column is written
                    // whether or not the context is tracking it.
                    _dbContext.Update(existing_backup);
                    _dbContext.SaveChanges();

                    transaction.Commit();

                    return Mapper.Map(existing_backup);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error updating Backup {0}", request.Name);
                    transaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates a backup last run time and last completed values. Useful to track
        /// when we last ran something, and if we need to run the next scheduled occurance
        /// </summary>
        /// <param name="backup"></param>
        /// <returns></returns>
        public Backup UpdateBackupRunTime(Backup backup)
        {
            _logger.LogInformation("Updating backup {0} run time", backup.Name);
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    // Dapper runs on the same connection EF opened when the transaction began, and
                    // the transaction object is passed so the UPDATE is covered by Commit and
                    // Rollback.
                    var connection = _dbContext.Database.GetDbConnection();
                    // All four status columns are overwritten from the passed Backup, including
                    // Deleted and LastRunSuccessful, so callers must carry the current values they
                    // want kept. An unknown ID updates zero rows without error.
                    var sql = "UPDATE Backup SET LastCompleted = @LastCompleted, " +
                        "NextRun = @NextRun, Deleted = @Deleted, LastRunSuccessful = @LastRunSuccessful " +
                        "WHERE ID = @Id";
                    var transaxn = transaction.GetDbTransaction();
                    connection.Execute(sql, new
                    {
                        Id = backup.ID,
                        LastCompleted = backup.LastCompleted,
                        NextRun = backup.NextRun,
                        Deleted = backup.Deleted,
                        LastRunSuccessful = backup.LastRunSuccessful
                    }, transaxn);

                    transaction.Commit();

                    // The row is read back after commit and mapped; for an ID with no row, this
                    // returns null.
                    return GetBackup(backup.ID);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error updating Backup {0} run time", backup.Name);
                    transaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets Deleted to 1, which hides the backup from GetAllBackups while GetBackup can still
        /// find it.
        /// </summary>
        public void SoftDeleteBackup(int backup_id)
        {
            _logger.LogInformation("Soft deleting backup id {0}", backup_id);
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    var connection = _dbContext.Database.GetDbConnection();
                    var sql = "UPDATE Backup SET Deleted = 1 " +
                        "WHERE ID = @Id";
                    var transaxn = transaction.GetDbTransaction();
                    connection.Execute(sql, new
                    {
                        Id = backup_id,
                    }, transaxn);

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error soft deleting backup id {0}", backup_id);
                    // The error is logged and rolled back but not rethrown, so the caller gets no
                    // signal that the delete failed.
                    transaction.Rollback();
                }
            }
        }

        /// <summary>
        /// Get a specific ID.
        /// </summary>
        /// <param name="backup_run_id"></param>
        /// <returns></returns>
        public BackupRun GetBackupRun(int backup_run_id)
        {
            // Returns null when no run has this ID; a soft-deleted run is still returned.
            var backup_dto = _dbContext.BackupRuns.Find(backup_run_id);

            if (backup_dto != null)
            {
                return Mapper.Map(backup_dto);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Get all BackupRuns for a specific backup
        /// </summary>
        /// <returns></returns>
        public IList<BackupRun> GetBackupRuns(int backup_id)
        {
            // Because BackupID is TEXT, the ID is compared as a string: 42 matches "42" but not
            // "042". Runs marked deleted are left out.
            var inDb = _dbContext.BackupRuns
                .Where(i => i.BackupId == backup_id.ToString() && i.Deleted == false)
                .AsEnumerable<BackupRunDto>()
                .Select(Mapper.Map)
                .ToArray<BackupRun>();

            return inDb;
        }

        /// <summary>
        /// Create a new BackupRun
        /// </summary>
        /// <param name="backup_run"></param>
        /// <returns></returns>
        public BackupRun CreateBackupRun(BackupRun backup_run)
        {
            _logger.LogInformation("Create backup run for BackupID: '{0}'", backup_run.BackupId);
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    // The run is mapped to a DTO before insert, and the saved DTO is mapped back
                    // so the caller gets the stored row's values.
                    var backup_run_dto = Mapper.Map(backup_run);

                    _dbContext.BackupRuns.Add(backup_run_dto);
                    _dbContext.SaveChanges();

                    transaction.Commit();

                    return Mapper.Map(backup_run_dto);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error creating backup run for BackupID'{0}'", backup_run.BackupId);
                    transaction.Rollback();
                    // Failure is reported by returning null rather than throwing, so callers must
                    // check the result.
                    return null;
                }
            }
        }

        /// <summary>
        /// Marks a backup run as deleted.
        /// </summary>
        /// <param name="backup_run"></param>
        /// <returns></returns>
        public bool DeleteBackupRun(BackupRun backup_run)
        {
            _logger.LogInformation("Deleting backup run {0} run time", backup_run.Id);

            // The flag is set on the caller's object before the database write, so it stays true
            // even when the update fails and false is returned.
            backup_run.Deleted = true;

            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    var connection = _dbContext.Database.GetDbConnection();
                    var sql = "UPDATE BackupRun SET Deleted = @Deleted WHERE ID = @Id";
                    var transaxn = transaction.GetDbTransaction();
                    // Deleted is bound from the object's value. The method returns true once the
                    // commit succeeds, even if no row had that ID.
                    connection.Execute(sql, new { Id = backup_run.Id, Deleted = backup_run.Deleted }, transaxn);

                    transaction.Commit();

                    return true;
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error deleting Backup {0} run time", backup_run.Id);
                    transaction.Rollback();
                    return false;
                }
            }
        }
    }
}
