/*
 * Brings a backups SQLite database up to the schema that Entity Framework migrations manage.
 * Migrate takes a migration number; when it is at or below 1116, hand-written SQL steps first run
 * in one transaction on the context's own connection, and then EF Core's Migrate runs in every
 * case. Each legacy step makes its own command bound to the shared transaction, so a failure in
 * any step is logged, undoes all earlier steps and is rethrown. A design-time factory gives EF
 * tooling a context over an in-memory database.
 */
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Backups;

public class BackupsDatabaseMigrations
{
    private readonly ILogger _logger;
    private readonly SqliteBackupsDbContext _dbContext;

    public BackupsDatabaseMigrations(ILogger<BackupsDatabaseMigrations> logger, SqliteBackupsDbContext db_context)
    {
        _logger = logger;
        _dbContext = db_context;
    }

    /// <summary>
    /// Numbers above 1116 skip the SQL steps entirely, but Database.Migrate still runs. For
    /// example, 1110 goes through ApplyLegacyMigrations and then EF, while 1200 goes straight to
    /// EF.
    /// </summary>
    public void Migrate(int migration_number)
    {
        if (migration_number <= 1116)
        {
            ApplyLegacyMigrations(migration_number);
        }

        _dbContext.Database.Migrate();
    }

    /// <summary>
    /// The checks are cumulative thresholds, not exclusive ranges. 1100 runs all five steps in
    /// order; 1110 runs the SendSuccessEmails, RunLimit and BackupRun.Deleted steps; 1116 runs only
    /// the last two. The order matters because each ALTER needs its table to exist already.
    /// </summary>
    private void ApplyLegacyMigrations(int migration_number)
    {
        // The connection is opened explicitly so that BeginTransaction below can be called on it.
        _dbContext.Database.OpenConnection();

        using var connection = _dbContext.Database.GetDbConnection();
        // Every command created below sets this transaction, so the whole group commits or rolls
        // back as one unit.
        using var transaction = connection.BeginTransaction();
        try
        {
            if (migration_number < 1103)
            {
                CreateBackupRunTable(connection, transaction);

                CreateBackupsTable(connection, transaction);
            }

            if (migration_number < 1113)
            {
                AddSendSuccessEmailColumnToBackupTable(connection, transaction);
            }

            if (migration_number <= 1116)
            {
                AddRunLimitColumnToBackupTable(connection, transaction);
            }

            if (migration_number <= 1116)
            {
                AddDeletedToBackupRunTable(connection, transaction);
            }

            transaction.Commit();
        }
        catch (Exception e)
        {
            // The full exception text is logged, then the rollback leaves no partial schema.
            // Rethrowing stops Migrate before EF migrations run.
            _logger.LogError(e, e.ToString());
            transaction.Rollback();
            throw;
        }
    }
    

    /// <summary>
    /// Any existing Backup table is dropped first, so its rows are lost. The new table has no
    /// SendSuccessEmails or RunLimit column, because the later ALTER steps add those.
    /// </summary>
    private void CreateBackupsTable(System.Data.Common.DbConnection connection, System.Data.Common.DbTransaction transaction)
    {
        _logger.LogInformation($"Creating Backups table");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // One command object serves both statements; only CommandText changes between the two
        // executions.
        command.CommandText = @"DROP TABLE IF EXISTS Backup";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE Backup ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    Name TEXT NOT NULL, 
                                    Location TEXT NOT NULL, 
                                    ConfigurationJSON TEXT NOT NULL, 
                                    NotificationEmailAddress TEXT, 
                                    Deleted INTEGER DEFAULT 0 NOT NULL,
                                    LastRunSuccessful INTEGER DEFAULT 0 NOT NULL,
                                    ScheduleConfigurationJSON TEXT,
                                    NextRun DATETIME,
                                    LastCompleted DATETIME,
                                    Created DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL)";

        command.ExecuteNonQuery();
    }

    private void AddSendSuccessEmailColumnToBackupTable(System.Data.Common.DbConnection connection, System.Data.Common.DbTransaction transaction)
    {
        _logger.LogInformation($"Adding SendSuccessEmails column to Backup database table");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // SQLite lets ALTER TABLE add a NOT NULL column only with a non-null default, so existing
        // rows get 0.
        command.CommandText = @"ALTER TABLE Backup ADD SendSuccessEmails INTEGER DEFAULT 0 NOT NULL";

        command.ExecuteNonQuery();
    }

    private void AddRunLimitColumnToBackupTable(System.Data.Common.DbConnection connection, System.Data.Common.DbTransaction transaction)
    {
        _logger.LogInformation($"Adding RunLimit column to Backup database table");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = @"ALTER TABLE Backup ADD RunLimit INTEGER DEFAULT 0 NOT NULL";

        command.ExecuteNonQuery();
    }

    private void AddDeletedToBackupRunTable(System.Data.Common.DbConnection connection, System.Data.Common.DbTransaction transaction)
    {
        _logger.LogInformation($"Adding Deleted column to BackupRun database table");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // This targets BackupRun, unlike the two ALTER steps above, which target Backup.
        command.CommandText = @"ALTER TABLE BackupRun ADD Deleted INTEGER DEFAULT 0 NOT NULL";

        command.ExecuteNonQuery();
    }
    

    /// <summary>
    /// Any existing BackupRun table is dropped, and its rows are lost. BackupID is TEXT here, which
    /// is why the mapper converts it with int.Parse and ToString.
    /// </summary>
    private void CreateBackupRunTable(System.Data.Common.DbConnection connection, System.Data.Common.DbTransaction transaction)
    {
        _logger.LogInformation($"Creating BackupRun table");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = @"DROP TABLE IF EXISTS BackupRun";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE BackupRun ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    BackupID TEXT NOT NULL, 
                                    Output TEXT NOT NULL, 
                                    FileName TEXT, 
                                    Errors TEXT,
                                    Created DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL)";

        command.ExecuteNonQuery();
    }
}

/// <summary>
/// EF command-line tooling calls CreateDbContext. The args are ignored, and ":memory:" means no
/// database file is opened or created.
/// </summary>
internal class BackupsDesignTimeDbContextFactory : IDesignTimeDbContextFactory<SqliteBackupsDbContext>
{
    public SqliteBackupsDbContext CreateDbContext(string[] args)
    {
        return new SqliteBackupsDbContext(":memory:",  Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);
    }
}
