/*
 * Prepares SQL Server storage for process managers and then starts them. It makes sure the
 * database named in the connection string exists, creates the IndexingProcessManager schema and
 * its tables when missing, replays, and schedules the same one-off restart job as the in-memory
 * bootstrap. Database creation connects to the server without a database, issues the create, and
 * then polls until the database answers. Every step is guarded by an existence check, so running
 * Bootstrap against a database that is already prepared leaves the schema unchanged.
 */
using Dapper;
using PriraTor.WebApps.Indexing.ProcessManagers;
using Microsoft.Data.SqlClient;
using Quartz;
using Serilog;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.SqlSchema;

public class SqlSchemaProcessManagerBootstrap : IProcessManagerBootstrap
{
    private readonly IScheduler           _scheduler;
    private readonly ProcessManagerReplay _processManagerReplay;
    private readonly string               _connectionString;
    private readonly ILogger              _logger = Log.ForContext<SqlSchemaProcessManagerBootstrap>();

    public SqlSchemaProcessManagerBootstrap(IScheduler scheduler, ProcessManagerReplay processManagerReplay, string connectionString)
    {
        _scheduler = scheduler;
        _processManagerReplay = processManagerReplay;
        _connectionString = connectionString;
    }

    public async Task Bootstrap(CancellationToken cancellationToken)
    {
        await buildDb(cancellationToken);
        await _processManagerReplay.Replay(cancellationToken);
        await restart(cancellationToken);
    }

    private async Task ensureDbCreated()
    {
        if (await checkDbExists())
        {
            return;
        }
        
        // Reads the database keyword, then clears it so the connection opens against the login's
        // default database, where CREATE DATABASE can run even though the target does not exist
        // yet.
        var builder = new SqlConnectionStringBuilder(_connectionString);
        var dbName = builder["database"];
        builder["database"] = null;
        
        using (var conn = new SqlConnection(builder.ConnectionString))
        {
            await conn.OpenAsync();
            using (var cmd = conn.CreateCommand())
            {
                // The name travels as a parameter and QUOTENAME brackets it inside dynamic SQL,
                // because CREATE DATABASE cannot take a parameter. The IF NOT EXISTS check skips
                // creation when another process has already created the database.
                cmd.CommandText  = "IF NOT EXISTS (SELECT name FROM sys.databases WHERE name = @dbName) BEGIN DECLARE @sql NVARCHAR(MAX) = N'CREATE DATABASE ' + QUOTENAME(@dbName); EXEC (@sql); END";
                cmd.Parameters.AddWithValue("@dbName", dbName);
                cmd.CommandTimeout = 60;
                await cmd.ExecuteNonQueryAsync();
            }
        }

        // dodgy sleep to wait for completion
        for (var i = 0; i < 10; i++)
        {
            // Polls at most ten times, one second apart. If the database still does not answer,
            // the method returns quietly and the failure surfaces when buildDb opens its
            // connection.
            if (await checkDbExists())
            {
                return;
            }
            await Task.Delay(1000);
        }
    }

    /// <summary>
    /// Any SqlException (a missing database, a failed login or an unreachable server) counts as the
    /// database not existing and is logged; other exception types propagate. Dapper opens the
    /// closed connection for the query itself.
    /// </summary>
    private async Task<bool> checkDbExists()
    {
        try
        {
            using (var testConnection = new SqlConnection(_connectionString))
            {
                await testConnection.ExecuteAsync("select 1");
                return true;
            }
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
        
        using var conn = new SqlConnection(_connectionString);
        await conn.OpenAsync(cancellationToken);

        // Each object is created only when absent, so existing tables keep their columns and data.
        // CREATE SCHEMA goes through EXEC because it must be the only statement in its batch. The
        // PreProcessManager and CreateManager columns match the fields copied by the in-memory
        // repositories' clone methods. LastEvent's primary key is a column constrained to 'X',
        // which limits the table to one row.
        await conn.ExecuteAsync(@"
BEGIN

    IF (NOT EXISTS (SELECT * FROM sys.schemas WHERE name = 'IndexingProcessManager')) 
    BEGIN
        EXEC ('CREATE SCHEMA [IndexingProcessManager]')
    END

    IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[IndexingProcessManager].[PreProcessManager]') AND type in (N'U'))
    CREATE TABLE [IndexingProcessManager].[PreProcessManager]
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
    IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[IndexingProcessManager].[ProcessManager]') AND type in (N'U'))
    CREATE TABLE [IndexingProcessManager].[ProcessManager]
    (
        id          UNIQUEIDENTIFIER PRIMARY KEY,
        completed   BIT NOT NULL,
        status      INT NOT NULL,
        stageId     UNIQUEIDENTIFIER NOT NULL,
        stageStatus INT NOT NULL,
        itemId      UNIQUEIDENTIFIER NOT NULL,
        enqueue     BIT NOT NULL
    )
    IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[IndexingProcessManager].[ProcessItemV2Manager]') AND type in (N'U'))
    CREATE TABLE [IndexingProcessManager].[ProcessItemV2Manager]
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
    IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[IndexingProcessManager].[CreateManager]') AND type in (N'U'))
    CREATE TABLE [IndexingProcessManager].[CreateManager]
    (
        id              UNIQUEIDENTIFIER PRIMARY KEY,
        preProcessorId  UNIQUEIDENTIFIER,
        completed       BIT NOT NULL,
        itemId          UNIQUEIDENTIFIER NOT NULL
    )
    IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[IndexingProcessManager].[LastEvent]') AND type in (N'U'))
    CREATE TABLE [IndexingProcessManager].[LastEvent]
    (
        lock            CHAR(1) NOT NULL DEFAULT 'X',
        id              UNIQUEIDENTIFIER,
        CONSTRAINT PK_LastEvent PRIMARY KEY (lock),
        CONSTRAINT CK_T1_Locked CHECK (lock='X')
    )
END
");
    }

    /// <summary>
    /// Same one-off job and trigger as the in-memory bootstrap, scheduled only after the schema
    /// exists and replay has finished.
    /// </summary>
    private async Task restart(CancellationToken cancellationToken)
    {
        var job = JobBuilder
                  .CreateForAsync<RestartIndexingProcessManagersJob>()
                  .WithIdentity("indexingProcessRestart")
                  .Build();
            
        var trigger = TriggerBuilder
                      .Create()
                      .StartAt(DateTimeOffset.UtcNow + TimeSpan.FromSeconds(10))
                      .Build();

        await _scheduler.ScheduleJob(job, trigger, cancellationToken);
    }
}
