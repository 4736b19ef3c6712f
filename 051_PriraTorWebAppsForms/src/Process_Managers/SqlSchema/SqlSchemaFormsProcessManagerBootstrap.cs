/*
 * Prepares the SQL Server store for the forms process managers at startup, then replays events and
 * schedules a restart. Bootstrap runs three steps in order. buildDb creates the database if it
 * cannot be queried, then in one transaction adds the FormsProcessManager schema and its
 * Submission, Payment, FormOutput and LastEvent tables when they are missing. replay hands off to
 * FormsProcessManagerReplay. restart schedules a Quartz job. Every DDL statement is guarded by an
 * existence check, so a second run against an existing store changes nothing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Forms.Process_Managers.Shared;
using Microsoft.Data.SqlClient;
using Quartz;
using Serilog;

namespace PriraTor.WebApps.Forms.Process_Managers.SqlSchema
{
    public class SqlSchemaFormsProcessManagerBootstrap : IFormsProcessManagerBootstrap
    {
        private readonly string _connectionString;
        private readonly FormsProcessManagerReplay _replay;
        private readonly IScheduler _scheduler;

        private readonly ILogger _logger = Log.ForContext<SqlSchemaFormsProcessManagerBootstrap>();

        public SqlSchemaFormsProcessManagerBootstrap(string connectionString,
            FormsProcessManagerReplay replay, IScheduler scheduler)
        {
            _connectionString = connectionString;
            _replay = replay;
            _scheduler = scheduler;
        }

        public async Task Bootstrap(CancellationToken cancellationToken)
        {
            // The order matters: the tables must exist before replay writes to them, and the
            // restart job is scheduled only after replay finishes.
            await buildDb(cancellationToken);
            await replay(cancellationToken);
            await restart(cancellationToken);
        }

        /// <summary>
        /// Uses a fresh connection on each call and treats any SqlException as meaning the database
        /// is missing. Other exception types propagate.
        /// </summary>
        private async Task<bool> checkDbExists()
        {
            try
            {
                using var testConnection = new SqlConnection(_connectionString);
                await testConnection.ExecuteAsync("select 1");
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
            if (await checkDbExists())
            {
                return;
            }

            // Clearing the database key connects to the server's default database, because the
            // target may not exist yet. The name itself is kept for the CREATE statement.
            var connectionStringBuilder = new SqlConnectionStringBuilder(_connectionString);
            var database = connectionStringBuilder["database"];
            connectionStringBuilder["database"] = null;

            using (var conn =
                   new SqlConnection(connectionStringBuilder.ConnectionString))
            {
                // QUOTENAME brackets the name before it is put into the dynamic SQL. The
                // sys.databases check skips creation if the database appeared in the meantime.
                await conn.ExecuteAsync(@"
DECLARE @sql nvarchar(max) = N'CREATE DATABASE ' + QUOTENAME(@database);
IF NOT EXISTS (SELECT name FROM sys.databases WHERE name = @database) EXEC (@sql);", new
                {
                    database = database?.ToString()
                });
            }

            // Polls up to ten times, one second apart, about 10 s in all, until the new database
            // can be queried. If it never can, the method returns quietly and the OpenAsync in
            // buildDb raises the error.
            for (var i = 0; i < 10; i++)
            {
                if (await checkDbExists())
                {
                    return;
                }

                await Task.Delay(1000);
            }
        }

        private async Task restart(CancellationToken cancellationToken)
        {
            var detail = JobBuilder.Create<RestartFormsProcessManagersJob>()
                .WithIdentity("formsProcessRestart")
                .Build();

            // The trigger has no repeat schedule, so the job fires once, about 10 s after it is
            // scheduled.
            var trigger = TriggerBuilder.Create()
                .StartAt(DateTimeOffset.UtcNow + TimeSpan.FromSeconds(10))
                .Build();

            await _scheduler.ScheduleJob(detail, trigger, cancellationToken);
        }

        private async Task replay(CancellationToken cancellationToken)
        {
            await _replay.Replay(cancellationToken);
        }

        private async Task buildDb(CancellationToken cancellationToken)
        {
            await ensureDbCreated();
            // All DDL below runs in one transaction that commits at the end, so a failure partway
            // leaves none of this batch's tables created.
            await using var conn = new SqlConnection(_connectionString);
            await conn.OpenAsync(cancellationToken);
            await using var txn = await conn.BeginTransactionAsync(cancellationToken);
            await conn.ExecuteAsync(@"
                 IF (NOT EXISTS (SELECT * FROM sys.schemas WHERE name = 'FormsProcessManager')) 
                BEGIN
                    EXEC ('CREATE SCHEMA [FormsProcessManager]')
                END", transaction: txn);
            await conn.ExecuteAsync(@"
                 IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[FormsProcessManager].[Submission]') AND type in (N'U'))
                   CREATE TABLE [FormsProcessManager].[Submission] (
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
                IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[FormsProcessManager].[Payment]') AND type in (N'U'))
                    CREATE TABLE [FormsProcessManager].[Payment] (
	                    id nvarchar(100) PRIMARY KEY,
	                    transactionId  nvarchar(100),
	                    completed BIT NOT NULL,
	                    [status] INTEGER NOT NULL
	                )", transaction: txn);
            await conn.ExecuteAsync(@"
                IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[FormsProcessManager].[FormOutput]') AND type in (N'U'))
                    CREATE TABLE [FormsProcessManager].[FormOutput] (
	                    id nvarchar(100) PRIMARY KEY,
	                    formId  nvarchar(100) NOT NULL,
                        outputId nvarchar(100) NOT NULL,
	                    completed BIT NOT NULL,
	                    [status] INTEGER NOT NULL,
                        userId nvarchar(100) NULL
	                )", transaction: txn);
            // This table holds a single row. The primary key on lock, together with CHECK
            // (lock='X'), allows at most one row, and the unit of work's MERGE updates that row in
            // place.
            await conn.ExecuteAsync($@"
             IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[FormsProcessManager].[LastEvent]') AND type in (N'U'))
                CREATE TABLE [FormsProcessManager].[LastEvent]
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
}
