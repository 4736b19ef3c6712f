/*
 * Prepares the process-manager store at startup and then resumes work, in the fixed order set by
 * Bootstrap. First it creates the database if it can't be reached and adds any missing tables and
 * columns. Next it replays events through FormsProcessManagerReplay. Finally it schedules a
 * one-off Quartz job to restart the process managers. Each schema step is guarded by an existence
 * check, so running the bootstrap again on a built database changes nothing.
 */
using Dapper;
using PriraTor.WebApps.Forms.Process_Managers.Shared;
using Microsoft.Data.SqlClient;
using Quartz;
using Serilog;

namespace PriraTor.WebApps.Forms.Process_Managers.SqlServer;

public class SqlFormsProcessManagerBootstrap : IFormsProcessManagerBootstrap
{
    private readonly string _connectionString;
    private readonly FormsProcessManagerReplay _replay;
    private readonly IScheduler _scheduler;
    private readonly ILogger _logger = Log.ForContext<SqlFormsProcessManagerBootstrap>();

    public SqlFormsProcessManagerBootstrap(string connectionString, FormsProcessManagerReplay replay, IScheduler scheduler)
    {
        _connectionString = connectionString;
        _replay = replay;
        _scheduler = scheduler;
    }

    public async Task Bootstrap(CancellationToken cancellationToken)
    {
        await buildDb(cancellationToken);
        await replay(cancellationToken);
        await restart(cancellationToken);
    }

    /// <summary>
    /// Any SqlException counts as "database missing", whether the database is absent or the server
    /// is unreachable, and it is logged rather than rethrown.
    /// </summary>
    private async Task<bool> checkDbExists()
    {
        try
        {
            const string ensureTablesSql = "select 1";

            using var testConnection = new SqlConnection(_connectionString);

            await testConnection.ExecuteAsync(ensureTablesSql);

            return true;
        }
        catch (SqlException e)
        {
            _logger.Error(e, "Unable to query event db, attempting to create");

            return false;
        }
    }
        
    private async Task ensureDbCreated()
    {
        if (await checkDbExists()) return;
            
        // Clearing the database keyword leaves a connection string for the server's default
        // database, because the target database may not exist yet.
        var connectionStringBuilder = new SqlConnectionStringBuilder(_connectionString);
        var databaseName = connectionStringBuilder["database"];
        connectionStringBuilder["database"] = null;

        using (var conn = new SqlConnection(connectionStringBuilder.ConnectionString))
        {
            // QUOTENAME wraps the parameter value as a bracketed identifier, so it can be joined
            // into the dynamic CREATE DATABASE statement. The IF NOT EXISTS check makes the step a
            // no-op when the database is already there.
            var sql = @"
IF NOT EXISTS (SELECT name FROM sys.databases WHERE name = @databaseName)
BEGIN
    DECLARE @createSql nvarchar(max) = N'CREATE DATABASE ' + QUOTENAME(@databaseName);
    EXEC(@createSql);
END";

            await conn.ExecuteAsync(sql, new { databaseName = databaseName?.ToString() });
        }

        // Polls up to 10 times, 1 second apart, for the new database to accept queries, about 10
        // seconds in all. If it never does, the method returns without an error.
        for (int i = 0; i < 10; i++)
        {
            if(await checkDbExists()) return;
            await Task.Delay(1000);
        }
    }

    private async Task restart(CancellationToken cancellationToken)
    {
        // The trigger has no repeat schedule, so the job fires once, about 10 seconds after
        // scheduling.
        var job = JobBuilder.Create<RestartFormsProcessManagersJob>()
            .WithIdentity("formsProcessRestart")
            .Build();

        var trigger = TriggerBuilder.Create()
            .StartAt(DateTimeOffset.UtcNow + TimeSpan.FromSeconds(10))
            .Build();

        await _scheduler.ScheduleJob(job, trigger, cancellationToken);
    }

    private async Task replay(CancellationToken cancellationToken)
    {
        await _replay.Replay(cancellationToken);
    }

    private async Task buildDb(CancellationToken cancellationToken)
    {
        await ensureDbCreated();

        // All the DDL below runs in one transaction, so a failure partway leaves none of these
        // changes applied.
        await using var conn = new SqlConnection(_connectionString);
        await conn.OpenAsync(cancellationToken);
        await using var txn = await conn.BeginTransactionAsync(cancellationToken);

        await conn.ExecuteAsync(@"
                 IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[Submission]') AND type in (N'U'))
                   CREATE TABLE Submission (
	                    id nvarchar(100) PRIMARY KEY,
	                    formId nvarchar(100) NOT NULL,
	                    completed BIT NOT NULL,
	                    paymentId nvarchar(100) NULL,
	                    automaticApproval BIT NULL,
	                    [status] INTEGER,
	                    paymentRequired BIT NULL,
	                    paymentStatus INTEGER,
	                    formStatus INTEGER,
                        sessionId nvarchar(300) NULL
	                )", transaction: txn);
            
        await conn.ExecuteAsync(@"
                IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[Payment]') AND type in (N'U'))
                    CREATE TABLE Payment (
	                    id nvarchar(100) PRIMARY KEY,
	                    transactionId  nvarchar(100),
	                    completed BIT NOT NULL,
	                    [status] INTEGER NOT NULL
	                )", transaction: txn);

        await conn.ExecuteAsync(@"
                IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[FormOutput]') AND type in (N'U'))
                    CREATE TABLE FormOutput (
	                    id nvarchar(100) PRIMARY KEY,
	                    formId  nvarchar(100) NOT NULL,
                        outputId nvarchar(100) NOT NULL,
	                    completed BIT NOT NULL,
	                    [status] INTEGER NOT NULL
	                )", transaction: txn);

        // Adds userId to a FormOutput table that doesn't have it, since the CREATE above does not
        // include that column. The UPDATE and INSERT in the form-output repository depend on it.
        await conn.ExecuteAsync(@"
                    IF NOT EXISTS(SELECT 1 FROM sys.columns 
                              WHERE Name = N'userId'
                              AND Object_ID = Object_ID(N'FormOutput'))
                    BEGIN
                         Alter table FormOutput add userId nvarchar(100) NULL
                    END
                    ", transaction: txn);

        // Submission's CREATE already includes sessionId, so this only acts on an existing
        // Submission table that lacks the column.
        await conn.ExecuteAsync(@"
                    IF NOT EXISTS(SELECT 1 FROM sys.columns 
                              WHERE Name = N'sessionId'
                              AND Object_ID = Object_ID(N'submission'))
                    BEGIN
                         Alter table Submission add sessionId nvarchar(300) NULL
                    END
                    ", transaction: txn);



        // The primary key and CHECK on lock allow at most one row, with lock = 'X'. That is the
        // row the unit of work's MERGE upserts.
        await conn.ExecuteAsync(@"
             IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[LastEvent]') AND type in (N'U'))
                CREATE TABLE [dbo].[LastEvent]
                (
                    lock            CHAR(1) NOT NULL DEFAULT 'X',
                    id              UNIQUEIDENTIFIER,
                    CONSTRAINT PK_LastEvent PRIMARY KEY (lock),
                    CONSTRAINT CK_T1_Locked CHECK (lock='X')
                )
            ", transaction: txn);

        await txn.CommitAsync(cancellationToken);
    }
}
