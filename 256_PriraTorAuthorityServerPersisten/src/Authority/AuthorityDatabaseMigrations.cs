/*
 * Brings the SQLite authority database up to the current schema in two stages. Migrate first runs
 * hand-written legacy SQL when the caller's migration number is 1086 or lower, then reads which
 * Entity Framework migrations were already applied and applies any pending ones.
 * ApplyLegacyMigrations opens the context's own connection, starts one transaction and calls a
 * series of private Create and Add helpers, each of which runs its DDL on that connection and
 * transaction. Most helpers run when the migration number is below the version that brought in
 * their table, or when the table or column they target is absent. All legacy steps commit together
 * or roll back together.
 */
using System.Data.Common;
using Dapper;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority;

public class AuthorityDatabaseMigrations
{
    private readonly ILogger _logger;
    /// <summary>
    /// The context whose connection the legacy SQL borrows, so the raw DDL and the Entity Framework
    /// migrations act on the same database.
    /// </summary>
    private readonly SqliteAuthorityDbContext _dbContext;

    public AuthorityDatabaseMigrations(ILogger<AuthorityDatabaseMigrations> logger, SqliteAuthorityDbContext db_context)
    {
        _logger = logger;
        _dbContext = db_context;
    }

    /// <summary>
    /// If this is the first time the service version has been updated to a version newer than 1.0.5482.0 then some
    /// database tables will need to be created before automatic migrations will be applied to the database.
    /// This is because the original database was created using Entity Frameworks first, but new models
    /// are added code then migrated to the database before seeding data.
    /// Therefore, if the original is updated and it contains new tables those tables will also require
    /// another migration if automatic migrations have been turned off.
    /// </summary>
    public IReadOnlyList<string> Migrate(int migration_number)
    {
        // Apply the legacy migration scripts to the database
        if (migration_number <= 1086)
            ApplyLegacyMigrations(migration_number);

        // Get any migrations that have already been applied
        var migrations = _dbContext.Database.GetAppliedMigrations().ToArray();

        // Apply any pending migrations. 
        _dbContext.Database.Migrate();

        // The array is captured before Database.Migrate runs, so it lists only migrations applied
        // before this call and none applied just now. A database built only by the legacy scripts,
        // with no migration history, yields an empty list.
        return migrations;
    }

    /// <summary>
    /// Called only for migration numbers up to 1086. Example with 1050: the throughput, license
    /// file, resource lock and ID counter steps run only if their tables are missing. Disabled is
    /// added because 1050 is below 1067, provided the column is absent. Every step from Users
    /// onward runs, since 1050 is below 1069, 1070, 1071 and 1086. Each Create step that runs drops
    /// its table first, so any rows in it are lost.
    /// </summary>
    private void ApplyLegacyMigrations(int migration_number)
    {
        // Opening through the context leaves the connection open for the raw commands below;
        // BeginTransaction needs an open connection.
        _dbContext.Database.OpenConnection();

        using var connection = _dbContext.Database.GetDbConnection();
        // A single transaction spans every legacy step, so a failure in any step undoes the
        // earlier ones. Microsoft.Data.Sqlite rejects a command on a connection with a pending
        // transaction unless the command's Transaction is set, which is why each helper assigns
        // it.
        using var transaction = connection.BeginTransaction();

        try
        {
            // Both throughput tables are rebuilt together when either is missing, because the
            // alerts table references the counters table.
            if (migration_number < 1032 || !connection.TableExists(transaction, "ThroughputCounters") ||
                !connection.TableExists(transaction, "ThroughputQuotaAlerts"))
                CreateThroughputTables(connection, transaction);

            if (migration_number < 1037 || !connection.TableExists(transaction, "LicenseFiles"))
                CreateLicenseFileTables(connection, transaction);

            if (migration_number < 1041 || !connection.TableExists(transaction, "ResourceLocks"))
                CreateResourceLockTables(connection, transaction);

            // Recreating IDCounters builds it without the Disabled column. With a number below
            // 1047 the next check also holds, so the column is added straight afterwards.
            if (migration_number < 1047 || !connection.TableExists(transaction, "IDCounters"))
                CreateIDCounterTables(connection, transaction);

            // Unlike the other checks, this one needs both conditions. At 1067 or higher nothing
            // is added here, and an existing Disabled column is never added a second time.
            if (migration_number < 1067 && !connection.ColumnExists(transaction, "IDCounters", "Disabled"))
                AddDisabledColumnIDCounterTables(connection, transaction);

            // Recreating Users also removes any Role column; the Role step further down runs
            // whenever that column is missing, so it puts the column back.
            if (migration_number < 1069 || !connection.TableExists(transaction, "Users"))
                CreateUsersTable(connection, transaction);

            //Tables for 1070
            if (migration_number < 1070 || !connection.TableExists(transaction, "Clients"))
                CreateClientsTable(connection, transaction);

            // The four 1070 tables are checked one by one, so at 1070 or higher only the missing
            // ones are rebuilt.
            if (migration_number < 1070 || !connection.TableExists(transaction, "Pools"))
                CreatePoolsTable(connection, transaction);

            if (migration_number < 1070 || !connection.TableExists(transaction, "Machines"))
                CreateMachinesTable(connection, transaction);

            if (migration_number < 1070 || !connection.TableExists(transaction, "OnHoldMachines"))
                CreateOnHoldTable(connection, transaction);

            //Add IDCounterTypes table
            if (migration_number < 1071 || !connection.TableExists(transaction, "IDCounterTypes"))
                CreateIDCounterTypesTables(connection, transaction);

            //Add TimedResetIDCounterTable
            if (migration_number < 1071 || !connection.TableExists(transaction, "TimedResetIDCounters"))
                CreateTimedIDCountersTables(connection, transaction);

            // At exactly 1086 the version test is false, so this step and the next depend only on
            // their existence checks.
            if (migration_number < 1086 || !connection.TableExists(transaction, "UserSettings"))
                CreateUserSettingsTable(connection, transaction);

            if (migration_number < 1086 || !connection.ColumnExists(transaction, "Users", "Role"))
                AddRoleColumnToUsersTable(connection, transaction);

            // Reached only when every step that ran has succeeded.
            transaction.Commit();
        }
        catch (Exception ex)
        {
            // The error is logged and rolled back but not rethrown, so Migrate still goes on to
            // the Entity Framework migrations against the unchanged schema.
            _logger.LogError(ex, ex.ToString());
            transaction.Rollback();
        }
    }

    /// <summary>
    /// Rebuilds IDCounters with a unique index on CounterName, so no two counters can share a name.
    /// CounterType, Step and CurrentValue each default to 1.
    /// </summary>
    private void CreateIDCounterTables(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Creating ID counter database tables");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        command.CommandText = "DROP TABLE IF EXISTS IDCounters";
        command.ExecuteNonQuery();

        // There is no Disabled column here; AddDisabledColumnIDCounterTables adds it as a separate
        // step.
        command.CommandText = @"CREATE TABLE IDCounters ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    CounterName VARCHAR(256) NOT NULL, 
                                    CounterType INTEGER NOT NULL DEFAULT 1, 
                                    Step INTEGER NOT NULL DEFAULT 1, 
                                    Prefix VARCHAR(256) NOT NULL DEFAULT '', 
                                    PaddingWidth INTEGER NOT NULL DEFAULT 0,
                                    CurrentValue INTEGER NOT NULL DEFAULT 1, 
                                    Created DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL )";
        command.ExecuteNonQuery();

        command.CommandText = "CREATE UNIQUE INDEX id_counter_idx ON IDCounters(CounterName)";
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Rebuilds IDCounterTypes and seeds two rows. On the freshly created table SQLite gives them
    /// IDs 1 and 2 in insert order.
    /// </summary>
    private void CreateIDCounterTypesTables(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Creating ID counter types database tables");

        // The casts give access to Parameters.AddWithValue, which the base DbCommand lacks; they
        // throw if the connection is not a Sqlite one.
        using var command = (SqliteCommand)connection.CreateCommand();
        command.Transaction = (SqliteTransaction)transaction;

        command.CommandText = "DROP TABLE IF EXISTS IDCounterTypes";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE IDCounterTypes ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    Name VARCHAR(256) NOT NULL) ";
        command.ExecuteNonQuery();

        command.CommandText = "INSERT INTO IDCounterTypes (Name) VALUES (@standardName)";
        command.Parameters.AddWithValue("@standardName", "Standard");
        command.ExecuteNonQuery();

        // The parameter collection is not cleared between statements, so this insert carries both
        // parameters; the distinct names keep each placeholder bound to its own value.
        command.CommandText = "INSERT INTO IDCounterTypes (Name) VALUES (@timedResetName)";
        command.Parameters.AddWithValue("@timedResetName", "TimedReset");
        command.ExecuteNonQuery();
    }

    private void AddDisabledColumnIDCounterTables(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Adding Disabled column to ID counter database table");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        // SQLite requires a non-null default when an added column is NOT NULL; existing rows take
        // 0.
        command.CommandText = "ALTER TABLE IDCounters ADD Disabled INTEGER DEFAULT 0 NOT NULL";
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Rebuilds Clients; LastCheck and ConnectedSince default to the insert time.
    /// </summary>
    private void CreateClientsTable(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Migrating Clients to database");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        command.CommandText = "DROP TABLE IF EXISTS Clients";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE Clients ( 
                                    ID INTEGER PRIMARY KEY NOT NULL,
                                    PoolIndex INTEGER NOT NULL, 
                                    ComputerName VARCHAR(256) NOT NULL, 
                                    DomainName VARCHAR(256) NOT NULL, 
                                    UserName VARCHAR(256) NOT NULL, 
                                    LastCheck DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL,
                                    ConnectedSince DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL)";
        command.ExecuteNonQuery();
    }

    private void CreateLicenseFileTables(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Creating license file database tables");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        command.CommandText = "DROP TABLE IF EXISTS LicenseFiles";
        command.ExecuteNonQuery();

        // Because of the drop just before, IF NOT EXISTS always creates the table here. Expires is
        // the only nullable column.
        command.CommandText = @"CREATE TABLE IF NOT EXISTS LicenseFiles ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    Filename VARCHAR(256) NOT NULL, 
                                    FileModDate DATETIME NOT NULL,
                                    LicenseText TEXT NOT NULL, 
                                    LicenseHash VARCHAR(64) NOT NULL,
                                    Seats INTEGER DEFAULT 0 NOT NULL,
                                    ConfirmedHash VARCHAR(64) DEFAULT '' NOT NULL,
                                    FileIsMissing INTEGER DEFAULT 0 NOT NULL,
                                    FileIsDuplicate INTEGER DEFAULT 0 NOT NULL,
                                    Created DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL,
                                    Expires DATETIME )";
        command.ExecuteNonQuery();

        // Non-unique, so several license files may share a hash.
        command.CommandText = "CREATE INDEX license_hash_idx ON LicenseFiles(LicenseHash)";
        command.ExecuteNonQuery();
    }

    private void CreateMachinesTable(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Migrating Machines to database");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        command.CommandText = "DROP TABLE IF EXISTS Machines";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE Machines ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    PoolId INTEGER NOT NULL,
                                    MachineName VARCHAR(256) NOT NULL)";
        command.ExecuteNonQuery();
    }

    private void CreateOnHoldTable(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Migrating OnHoldMachines to database");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        command.CommandText = "DROP TABLE IF EXISTS OnHoldMachines";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE OnHoldMachines ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    MachineName VARCHAR(256) NOT NULL, 
                                    ReleaseTime DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL)";
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Rebuilds Pools; Notes may be null and LicenseCount defaults to 1.
    /// </summary>
    private void CreatePoolsTable(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Creating license pools database table");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        command.CommandText = "DROP TABLE IF EXISTS Pools";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE Pools ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    Name VARCHAR(256) NOT NULL, 
                                    Notes VARCHAR(256), 
                                    LicenseFileName VARCHAR(256) NOT NULL, 
                                    LicenseCount INTEGER NOT NULL DEFAULT 1)";
        command.ExecuteNonQuery();
    }

    private void CreateResourceLockTables(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Creating resource lock database tables");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        command.CommandText = "DROP TABLE IF EXISTS ResourceLocks";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE ResourceLocks ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    Resource VARCHAR(256) NOT NULL, 
                                    ResourceID VARCHAR(256) NOT NULL, 
                                    User VARCHAR(256) NOT NULL, 
                                    Machine VARCHAR(256) NOT NULL, 
                                    Created DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL,
                                    Expires DATETIME )";
        command.ExecuteNonQuery();

        // Allows at most one lock row for each pair of Resource and ResourceID.
        command.CommandText = "CREATE UNIQUE INDEX resource_lock_idx ON ResourceLocks(Resource, ResourceID)";
        command.ExecuteNonQuery();
    }

    private void CreateThroughputTables(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Creating Throughput database tables");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        // Both tables are dropped before either is created, so the pair is always rebuilt
        // together.
        command.CommandText = "DROP TABLE IF EXISTS ThroughputCounters";
        command.ExecuteNonQuery();

        command.CommandText = "DROP TABLE IF EXISTS ThroughputQuotaAlerts";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE IF NOT EXISTS ThroughputCounters ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    Name VARCHAR(64) NOT NULL, 
                                    Created DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL,
                                    Expires DATETIME NOT NULL,
                                    Quota INTEGER NOT NULL,
                                    PageMode INTEGER DEFAULT 0 NOT NULL, 
                                    CurrentCount INTEGER DEFAULT 0 NOT NULL,
                                    Checksum VARCHAR(64) NOT NULL, 
                                    LicenseInfo TEXT NOT NULL DEFAULT '',
                                    SendMonthlyReport INTEGER DEFAULT 0 NOT NULL,
                                    MonthlyReportDay INTEGER DEFAULT 1 NOT NULL,
                                    LastMonthlyReport DATETIME )";
        command.ExecuteNonQuery();

        // Created after ThroughputCounters, since its CounterID column refers to the ID column of
        // that table.
        command.CommandText = @"CREATE TABLE ThroughputQuotaAlerts (
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    CounterID INTEGER NOT NULL,
                                    QuotaThreshold INTEGER NOT NULL,
                                    AlertSent INTEGER DEFAULT 0 NOT NULL,
                                    SentAt DATETIME, 
                                    FOREIGN KEY(CounterID) REFERENCES ThroughputCounters(ID) )";
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Rebuilds TimedResetIDCounters. IDCounterID links a row to an IDCounters row by value only,
    /// with no foreign key constraint.
    /// </summary>
    private void CreateTimedIDCountersTables(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Creating Timed ID counter database tables");


        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        command.CommandText = "DROP TABLE IF EXISTS TimedResetIDCounters";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE TimedResetIDCounters ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    IDCounterID INTEGER NOT NULL,
                                    ResetCount INTEGER NOT NULL DEFAULT 0,
                                    OriginalValue INTEGER NOT NULL, 
                                    ResetPeriod VARCHAR(256) NOT NULL,
                                    ResetDate DATETIME NOT NULL)";
        command.ExecuteNonQuery();
    }

    private void CreateUserSettingsTable(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Creating UserSettings table");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        // The table dropped and created here is named UserSetting.
        command.CommandText = "DROP TABLE IF EXISTS UserSetting";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE UserSetting ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    Username VARCHAR(256) NOT NULL, 
                                    Name VARCHAR(256) NOT NULL, 
                                    Value VARCHAR(256) NOT NULL, 
                                    Created DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL)";
        command.ExecuteNonQuery();
    }

    private void AddRoleColumnToUsersTable(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Adding Role column to users database table");


        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        // Existing user rows take the column's default, since SQLite needs a non-null default for
        // an added NOT NULL column.
        command.CommandText = "ALTER TABLE Users ADD Role VARCHAR(255) DEFAULT Admin NOT NULL";
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Rebuilds Users without a Role column; that column comes from AddRoleColumnToUsersTable.
    /// </summary>
    private void CreateUsersTable(DbConnection connection, DbTransaction transaction)
    {
        _logger.LogInformation("Creating Users database table");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;

        command.CommandText = "DROP TABLE IF EXISTS Users";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE Users ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    Username VARCHAR(256) NOT NULL, 
                                    Password VARCHAR(256) NOT NULL, 
                                    Created DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL)";
        command.ExecuteNonQuery();
    }

}
