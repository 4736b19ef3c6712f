/*
 * Prepares the SQL Server database for the indexing process managers at startup, then hands off to
 * replay and a delayed restart job. Bootstrap runs three steps in order. buildDb creates the
 * database if the configured connection fails and adds any missing tables and columns.
 * ProcessManagerReplay.Replay then runs. Finally, a Quartz job is scheduled to fire once about ten
 * seconds later. Every table and column in the schema script is guarded by an existence check, so
 * repeated startups keep existing data.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Indexing.ProcessManagers;
using Microsoft.Data.SqlClient;
using Quartz;
using Serilog;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.SqlServer;

public class SqlServerProcessManagerBootstrap : IProcessManagerBootstrap
{
    private readonly ILogger _logger = Log.ForContext<SqlServerProcessManagerBootstrap>();
    private readonly IScheduler _scheduler;
    private readonly ProcessManagerReplay _processManagerReplay;
    private readonly string _connectionString;

    public SqlServerProcessManagerBootstrap(IScheduler scheduler, ProcessManagerReplay processManagerReplay, string connectionString)
    {
        _scheduler = scheduler;
        _processManagerReplay = processManagerReplay;
        _connectionString = connectionString;
    }

    public async Task Bootstrap(CancellationToken cancellationToken)
    {
        // The schema is built before Replay runs, and the restart job is scheduled only after
        // Replay returns.
        await buildDb(cancellationToken);
        await _processManagerReplay.Replay(cancellationToken);
        await restart(cancellationToken);
    }

    /// <summary>
    /// checkDbExists returns false on any SqlException from its test query, not only when the
    /// database is missing, so creation is attempted whenever that query fails.
    /// </summary>
    private async Task ensureDbCreated()
    {
        if (await checkDbExists())
            return;

        // This copies the connection string with the database key cleared, so the connection lands
        // on the server's default database. The target name is kept in dbName for the CREATE.
        var csb = new SqlConnectionStringBuilder(_connectionString);
        var dbName = csb["database"];
        csb["database"] = null;
        using (var conn = new SqlConnection(csb.ConnectionString))
        {
            await conn.OpenAsync();
            using (var cmd = conn.CreateCommand())
            {
                // CREATE DATABASE cannot take a parameter for its name, so the name is passed as a
                // parameter and wrapped with QUOTENAME in dynamic SQL. The IF NOT EXISTS guard
                // makes this a no-op if another instance created the database first.
                cmd.CommandText =
                    "IF NOT EXISTS (SELECT name FROM sys.databases WHERE name = @dbName) BEGIN DECLARE @sql NVARCHAR(MAX) = N'CREATE DATABASE ' + QUOTENAME(@dbName); EXEC(@sql); END;";
                // If there is no database key, DBNull is sent.
                cmd.Parameters.AddWithValue("@dbName", (object?)dbName?.ToString() ?? DBNull.Value);
                cmd.CommandTimeout = 60;
                await cmd.ExecuteNonQueryAsync();
            }
        }

        // Polls up to ten times, one second apart, for the new database to accept connections. If
        // it never does, the method returns without throwing, and the open in buildDb surfaces the
        // error.
        for (var i = 0; i < 10; i++)
        {
            if (await checkDbExists())
                return;
            await Task.Delay(1000);
        }
    }

    /// <summary>
    /// Opens a fresh connection on each call. Exceptions other than SqlException propagate to the
    /// caller.
    /// </summary>
    private async Task<bool> checkDbExists()
    {
        try
        {
            using (var testConnection = new SqlConnection(_connectionString))
                await testConnection.ExecuteAsync("select 1");
            return true;
        }
        catch (SqlException e)
        {
            _logger.Error(e, "Unable to query process db, attempting to create");
            return false;
        }
    }

    private async Task buildDb(CancellationToken cancellationToken)
    {
        await ensureDbCreated();

        using (var conn = new SqlConnection(_connectionString))
        {
            await conn.OpenAsync(cancellationToken);

            // Each table is created only if it is absent. In LastEvent, the lock column's default,
            // its primary key and the CHECK lock='X' together allow at most one row, which the
            // unit of work's single-row MERGE relies on. The trailing ALTER blocks add actionId
            // and routeQueueId to an existing PreProcessManager table that lacks them.
            await conn.ExecuteAsync(@"
BEGIN
    IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[PreProcessManager]') AND type in (N'U'))
    CREATE TABLE [dbo].[PreProcessManager]
    (
        id          UNIQUEIDENTIFIER PRIMARY KEY,
        itemId      UNIQUEIDENTIFIER NOT NULL,
        completed   BIT NOT NULL,
        stageId     UNIQUEIDENTIFIER,
        stageStatus INT,
        indexed     BIT NOT NULL,
        actionId     UNIQUEIDENTIFIER NULL,
        routeQueueId     UNIQUEIDENTIFIER NULL,
        status      INT NOT NULL
    )

    IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[ProcessManager]') AND type in (N'U'))
    CREATE TABLE [dbo].[ProcessManager]
    (
        id          UNIQUEIDENTIFIER PRIMARY KEY,
        completed   BIT NOT NULL,
        status      INT NOT NULL,
        stageId     UNIQUEIDENTIFIER NOT NULL,
        stageStatus INT NOT NULL,
        itemId      UNIQUEIDENTIFIER NOT NULL,
        enqueue     BIT NOT NULL
    )

    IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[ProcessItemV2Manager]') AND type in (N'U'))
    CREATE TABLE [dbo].[ProcessItemV2Manager]
    (
        id          UNIQUEIDENTIFIER PRIMARY KEY,
        completed   BIT NOT NULL,
        indexed     BIT NOT NULL,
        status      INT NOT NULL,
        actionId    UNIQUEIDENTIFIER NOT NULL,
        currentStage    UNIQUEIDENTIFIER,
        itemId      UNIQUEIDENTIFIER NOT NULL,
        jobId       UNIQUEIDENTIFIER,
        nextStage   UNIQUEIDENTIFIER,
        stageStatus INT
    )

    IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[CreateManager]') AND type in (N'U'))
    CREATE TABLE [dbo].[CreateManager]
    (
        id              UNIQUEIDENTIFIER PRIMARY KEY,
        preProcessorId  UNIQUEIDENTIFIER,
        completed       BIT NOT NULL,
        itemId          UNIQUEIDENTIFIER NOT NULL
    )

    IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[LastEvent]') AND type in (N'U'))
    CREATE TABLE [dbo].[LastEvent]
    (
        lock            CHAR(1) NOT NULL DEFAULT 'X',
        id              UNIQUEIDENTIFIER,
        CONSTRAINT PK_LastEvent PRIMARY KEY (lock),
        CONSTRAINT CK_T1_Locked CHECK (lock='X')
    )
    IF NOT EXISTS (
		    SELECT *
		    FROM INFORMATION_SCHEMA.COLUMNS
		    WHERE TABLE_NAME = 'PreProcessManager'
			    AND COLUMN_NAME = 'actionId'
		    )
    BEGIN
	    ALTER TABLE PreProcessManager ADD actionId UNIQUEIDENTIFIER NULL
    END
    IF NOT EXISTS (
		    SELECT *
		    FROM INFORMATION_SCHEMA.COLUMNS
		    WHERE TABLE_NAME = 'PreProcessManager'
			    AND COLUMN_NAME = 'routeQueueId'
		    )
    BEGIN
	    ALTER TABLE PreProcessManager ADD routeQueueId UNIQUEIDENTIFIER NULL
    END
END
");
        }
    }

    /// <summary>
    /// The job key is fixed, so Quartz rejects the schedule with an exception if a job with that
    /// identity is already stored.
    /// </summary>
    private async Task restart(CancellationToken cancellationToken)
    {
        var job = JobBuilder.CreateForAsync<RestartIndexingProcessManagersJob>()
            .WithIdentity("indexingProcessRestart")
            .Build();
        // The trigger has no repeat schedule, so the job runs once, ten seconds after this call.
        var trigger = TriggerBuilder.Create().StartAt(DateTimeOffset.UtcNow + TimeSpan.FromSeconds(10))
            .Build();
        await _scheduler.ScheduleJob(job, trigger, cancellationToken);
    }
}
