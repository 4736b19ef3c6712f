/*
 * Stores and reads backup definitions and their runs in SQL Server, converting between database
 * entities and contract models through BackupsMapper. Reads and full inserts or edits go through
 * the EF Core context and SaveChanges, while run-time updates and soft deletes send raw UPDATE
 * statements through Dapper on the context's own connection. Each write opens a transaction on the
 * shared context, commits on success and rolls back on an exception. Failures surface differently:
 * backup create, update and run-time update rethrow, soft delete only logs, run creation returns
 * null and run deletion returns false.
 */
using Dapper;
using PriraTor_Authority.Database;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Database.Entities;
using PriraTor.AuthorityServer.Persistence.SqlServer.Mappers;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;

public class SqlServerBackupsRepository : IBackupsRepository
{
    private readonly ILogger _logger;
    private readonly ApplicationDbContext _dbContext;

    public SqlServerBackupsRepository(ApplicationDbContext db_context, ILogger<SqlServerBackupsRepository> logger)
    {
        _logger = logger;
        _dbContext = db_context;
    }


    /// <summary>
    /// Get a Backup based on a database id, and return using the contract version
    /// </summary>
    /// <param name="backup_id"></param>
    /// <returns></returns>
    public Backup? GetBackup(int backup_id)
    {
        // Find looks at entities this context already tracks before querying, and it ignores the
        // Deleted flag, so a soft-deleted backup is still returned here.
        var dbItem = _dbContext.Backups.Find(backup_id);

        return dbItem == null ? null : BackupsMapper.Map(dbItem);
    }

    /// <summary>
    /// Get all backups that are not deleted, and return using the contract version
    /// </summary>
    /// <returns></returns>
    public IList<Backup> GetAllBackups()
    {
        // The Deleted filter runs in SQL; AsEnumerable moves the rest in memory so the mapper runs
        // on loaded rows instead of being translated. With no matching rows the result is an empty
        // array.
        return _dbContext.Backups.Where(i => i.Deleted == false).AsEnumerable().Select(BackupsMapper.Map).ToArray();
    }

    /// <summary>
    /// Create new backup
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public Backup? CreateBackup(CreateBackupRequest request)
    {
        _logger.LogInformation("Create backup: '{0}'", request.Name);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                // Only the request's fields are copied, so every other column takes the entity's
                // or the database's default. A null NextRun stays null, and a given time is
                // converted to UTC before storing.
                var newBackup = new BackupDto()
                {
                    Name = request.Name, Location = request.Location,
                    ConfigurationJson = request.ConfigurationJson,
                    ScheduleConfigurationJson = request.ScheduleConfigurationJson,
                    NotificationEmailAddress = request.NotificationEmailAddress, SendSuccessEmails = request.SendSuccessEmails,
                    NextRun = request.NextRun?.ToUniversalTime(), RunLimit = request.RunLimit
                };

                var new_backup_db = _dbContext.Backups.Add(newBackup);
                // SaveChanges runs inside the open transaction and fills any store-generated key
                // into the entity, so the mapped result below carries the new backup's id.
                _dbContext.SaveChanges();
                transaction.Commit();

                return BackupsMapper.Map(new_backup_db.Entity);
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Error creating backup {request.Name}: {e.Message}");
                transaction.Rollback();

                // The rollback has already run, and the original exception reaches the caller with
                // its stack intact.
                throw;
            }
        }
    }

    /// <summary>
    /// Update Backup
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public Backup? UpdateBackup(UpdateBackupRequest request)
    {
        _logger.LogInformation("Updating backup {0} run time", request.Name);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                // The ! only silences the compiler: an unknown Id makes Find return null, the next
                // assignment throws, and the catch logs, rolls back and rethrows.
                var db_backup = _dbContext.Backups.Find(request.Id)!;

                db_backup.Name = request.Name;
                db_backup.Location = request.Location;
                db_backup.ConfigurationJson = request.ConfigurationJson;
                db_backup.ScheduleConfigurationJson = request.ScheduleConfigurationJson;
                db_backup.NotificationEmailAddress = request.NotificationEmailAddress;
                db_backup.SendSuccessEmails = request.SendSuccessEmails;
                // An absent next run is stored as null; a given time is converted to UTC first.
                db_backup.NextRun = request.NextRun?.ToUniversalTime();
                db_backup.RunLimit = request.RunLimit;

                // Update marks every property of the tracked entity as modified, so all columns
                // are written, not just the ones that changed.
                _dbContext.Backups.Update(db_backup);
                _dbContext.SaveChanges();
                transaction.Commit();

                return BackupsMapper.Map(db_backup);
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
    /// Update Backup last run and next run time
    /// </summary>
    /// <param name="backup"></param>
    /// <returns></returns>
    public Backup? UpdateBackupRunTime(Backup backup)
    {
        _logger.LogInformation("Updating backup {0} run time", backup.Name);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                // This is the connection the EF transaction was opened on, and passing
                // GetDbTransaction to Dapper makes the command run inside that transaction.
                var connection = _dbContext.Database.GetDbConnection();

                // The anonymous object's property names supply the @ parameters. Only these four
                // columns change, and no other field of the passed backup is written.
                connection
                    .Execute("UPDATE Backups SET LastCompleted = @LastCompleted, NextRun = @NextRun, Deleted = @Deleted, LastRunSuccessful = @LastRunSuccessful WHERE Id = @Id",
                        new
                        {
                            backup.ID, backup.LastCompleted, backup.NextRun, backup.Deleted,
                            backup.LastRunSuccessful
                        },
                        transaction.GetDbTransaction());

                transaction.Commit();

                // The row is read back after the commit. An unknown ID updates zero rows and
                // yields null; if this context already tracks the backup, Find returns that
                // instance without querying again.
                return GetBackup(backup.ID);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error updating Backup {0} run time", backup.Name);
                transaction.Rollback();

                throw;
            }
        }
    }

    /// <summary>
    /// Softly delete backup
    /// </summary>
    /// <param name="backup_id"></param>
    public void SoftDeleteBackup(int backup_id)
    {
        _logger.LogInformation("Soft deleting backup id {0}", backup_id);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = _dbContext.Database.GetDbConnection();

                // An unknown id updates zero rows without error. Afterwards GetAllBackups leaves
                // the backup out, while GetBackup still returns it.
                connection.Execute("UPDATE Backups SET Deleted = 1 WHERE Id = @Id", new { Id = backup_id },
                    transaction.GetDbTransaction());

                transaction.Commit();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error soft deleting backup id {0}", backup_id);
                // The exception is not rethrown, so the caller cannot tell a failed soft delete
                // from a successful one.
                transaction.Rollback();
            }

        }
    }

    /// <summary>
    /// Get a Backup Run based on a database id, and return using the contract version
    /// </summary>
    /// <param name="backup_run_id"></param>
    /// <returns></returns>
    public BackupRun? GetBackupRun(int backup_run_id)
    {
        // As with GetBackup, runs flagged Deleted are still returned.
        var dbItem = _dbContext.BackupRuns.Find(backup_run_id);

        return dbItem == null ? null : BackupsMapper.Map(dbItem);
    }

    /// <summary>
    /// Get all runs of a backup that are not deleted, and return using the contract version
    /// </summary>
    /// <param name="backup_id"></param>
    /// <returns></returns>
    public IList<BackupRun> GetBackupRuns(int backup_id)
    {
        // Runs are filtered by owning backup and by the Deleted flag in SQL, then mapped in
        // memory. An unknown backup id gives an empty array.
        return _dbContext.BackupRuns.Where(i => i.BackupId == backup_id && i.Deleted == false).AsEnumerable().Select(BackupsMapper.Map).ToArray();
    }

    /// <summary>
    /// Create new backup run
    /// </summary>
    /// <param name="backup_run"></param>
    /// <returns></returns>
    public BackupRun? CreateBackupRun(BackupRun backup_run)
    {
        _logger.LogInformation("Create backup run for BackupID: '{0}'", backup_run.BackupId);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                // The contract run is mapped to an entity, and that same entity is mapped back
                // after SaveChanges, so the returned run includes the key the database generated.
                var mapped = BackupsMapper.Map(backup_run);

                _dbContext.BackupRuns.Add(mapped);
                _dbContext.SaveChanges();
                transaction.Commit();

                return BackupsMapper.Map(mapped);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error creating backup run for BackupID'{0}'", backup_run.BackupId);
                transaction.Rollback();

                // On failure the error is logged and null is returned instead of an exception, so
                // callers must check for null.
                return null;
            }
        }
    }

    /// <summary>
    /// Softly Delete Backup Run
    /// </summary>
    /// <param name="backup_run"></param>
    /// <returns></returns>
    public bool DeleteBackupRun(BackupRun backup_run)
    {
        _logger.LogInformation("Deleting backup run {0} run time", backup_run.Id);

        // The caller's object is changed before the write, so it still reads Deleted = true even
        // when the update fails and false is returned.
        backup_run.Deleted = true;

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = _dbContext.Database.GetDbConnection();

                // The anonymous properties Id and Deleted bind by name to @Id and @Deleted. An
                // unknown Id updates no rows and still returns true.
                connection.Execute("UPDATE BackupRuns SET Deleted = @Deleted WHERE Id = @Id", new { backup_run.Id, backup_run.Deleted },
                    transaction.GetDbTransaction());

                transaction.Commit();

                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error deleting Backup {0} run time", backup_run.Id);
                transaction.Rollback();

                return false;
            }
        }
    }
}
