/*
 * Brings the SQLite audit database up to date in two stages. For a caller-supplied migration
 * number of 1120 or lower, it first runs a hand-written step that may rebuild the
 * LicenseRequestLog table inside one transaction. It then always hands over to Entity Framework
 * Core's own migrations. The legacy step takes the raw connection of the shared
 * SqliteAuditDbContext and passes that connection and its transaction down to
 * CreateLicenseRequestLogTables, so the drop and create commands commit or roll back together.
 */
using System;
using System.Data;
using System.Data.Common;
using PriraTor.AuthorityServer.Contracts.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Audit;

public class AuditDatabaseMigrations
{
    #region Constructors

    public AuditDatabaseMigrations(ILogger<AuditDatabaseMigrations> logger, SqliteAuditDbContext db_context)
    {
        _logger = logger;
        _dbContext = db_context;
    }

    #endregion Constructors

    #region Public Methods

    /// <summary>
    /// Numbers of 1121 and above skip the legacy step. A number of exactly 1120 runs it but
    /// recreates the table only if it is absent, and any lower number always recreates it.
    /// </summary>
    public void Migrate(int migration_number)
    {
        if (migration_number <= 1120)
        {
            ApplyLegacyMigrations(migration_number);
        }

        _dbContext.Database.Migrate();
    }

    #endregion Public Methods

    #region Private Methods

    private void ApplyLegacyMigrations(int migration_number)
    {
        _dbContext.Database.OpenConnection();

        using var connection = _dbContext.Database.GetDbConnection();
        using var transaction = connection.BeginTransaction();
        try
        {
            // Recreating starts by dropping the existing table, so all rows stored in it are lost.
            // The name checked here must match nameof(LicenseRequestLog), which is the name used
            // when the table is created.
            if (migration_number < 1120 || !connection.TableExists(transaction, "LicenseRequestLog"))
            {
                CreateLicenseRequestLogTables(connection, transaction);
            }

            transaction.Commit();
        }
        catch (Exception ex)
        {
            // A failure is logged and rolled back but not rethrown, so Migrate still goes on to
            // run the Entity Framework migrations afterwards.
            _logger.LogError(ex, ex.ToString());
            transaction.Rollback();
        }
    }

    private void CreateLicenseRequestLogTables(IDbConnection connection, IDbTransaction transaction)
    {
        _logger.LogInformation("Creating license request log database tables");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        // License request log
        command.CommandText = $"DROP TABLE IF EXISTS {nameof(LicenseRequestLog)}";
        // Dropping first means the following CREATE TABLE IF NOT EXISTS always builds the table
        // with exactly this column layout.
        command.ExecuteNonQuery();

        command.CommandText =
            $"CREATE TABLE IF NOT EXISTS {nameof(LicenseRequestLog)} ( \n" +
            "                                    ID INTEGER PRIMARY KEY NOT NULL, \n" +
            "                                    Action TEXT NOT NULL, \n" +
            "                                    Message TEXT NOT NULL, \n" +
            "                                    DomainName TEXT NOT NULL, \n" +
            "                                    MachineName TEXT NOT NULL, \n" +
            "                                    SeatNumber INTEGER DEFAULT 0 NOT NULL,\n" +
            "                                    UserName TEXT NOT NULL, \n" +
            "                                    LicenseFileName TEXT NOT NULL, \n" +
            "                                    LicensePoolName TEXT NOT NULL,\n" +
            "                                    Success INTEGER DEFAULT 0 NOT NULL,\n" +
            "                                    AlreadyConnected INTEGER DEFAULT 0 NOT NULL,\n" +
            "                                    ErrorModelType TEXT,\n" +
            "                                    ErrorModel TEXT,\n" +
            "                                    Created DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL)";
        command.ExecuteNonQuery();
    }

    #endregion Private Methods

    #region Private Fields

    private readonly ILogger _logger;
    private readonly SqliteAuditDbContext _dbContext;

    #endregion Private Fields
}
