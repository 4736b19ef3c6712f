using System;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Forms.Process_Managers.Shared;
using Microsoft.Data.Sqlite;
using Quartz;

namespace PriraTor.WebApps.Forms.Process_Managers.Sqlite;

public class SqliteFormsProcessManagerBootstrap : IFormsProcessManagerBootstrap
{    
    private readonly string _connectionString;
    private readonly FormsProcessManagerReplay _replay;
    private readonly IScheduler _scheduler;
    
    public SqliteFormsProcessManagerBootstrap(string connectionString, FormsProcessManagerReplay replay, IScheduler scheduler)
    {
        _connectionString = connectionString;
        _replay = replay;
        _scheduler = scheduler;
    }
    
    /// <summary>
    /// Order matters: tables must exist before replay reads or writes them, and the restart job is
    /// scheduled last so it sees replayed state.
    /// </summary>
    public async Task Bootstrap(CancellationToken cancellationToken)
    {
        await buildDb(cancellationToken);

        await replay(cancellationToken);

        await restart(cancellationToken);
    }

    private async Task restart(CancellationToken cancellationToken)
    {
        // The fixed identity means a second schedule call with the same job key in the same
        // scheduler is rejected rather than adding a duplicate.
        var formsProcessManagerRestart = JobBuilder.Create<RestartFormsProcessManagersJob>()
            .WithIdentity("formsProcessRestart")
            .Build();
        
        // The job fires once, ten seconds after bootstrap returns, not on a repeating schedule.
        var trigger = TriggerBuilder.Create()
            .StartAt(DateTimeOffset.UtcNow + TimeSpan.FromSeconds(10))
            .Build();

        await _scheduler.ScheduleJob(formsProcessManagerRestart, trigger, cancellationToken);
    }

    private async Task replay(CancellationToken cancellationToken)
    {
        await _replay.Replay(cancellationToken);
    }
    
    private async Task buildDb(CancellationToken cancellationToken)
    {
        var conn = new SqliteConnection(_connectionString);

        try
        {
            await conn.OpenAsync(cancellationToken);
        
            // Table creation runs in one transaction so a failure leaves none of the tables
            // half-created.
            var txn = await conn.BeginTransactionAsync(cancellationToken);

            try
            {
                // Build up the tables on start-up
                await conn.ExecuteAsync(@"
            CREATE TABLE IF NOT EXISTS Submission (
            id STRING PRIMARY KEY NOT NULL,
            formId STRING,
            completed INTEGER NOT NULL,
            paymentId STRING,
            automaticApproval INTEGER,
            status INTEGER,
            paymentRequired INTEGER,
            paymentStatus INTEGER,
            formStatus INTEGER,
            sessionId TEXT NULL
            )
            ", transaction: txn);

                await conn.ExecuteAsync(@"
            CREATE TABLE IF NOT EXISTS Payment (
            id STRING PRIMARY KEY NOT NULL,
            transactionId STRING,
            completed INTEGER NOT NULL,
            status INTEGER NOT NULL
            )
            ", transaction: txn);
            
                await conn.ExecuteAsync(@"
            CREATE TABLE IF NOT EXISTS FormOutput (
            id STRING PRIMARY KEY NOT NULL,
            formId STRING,
            outputId STRING,
            completed INTEGER NOT NULL,
            status INTEGER NOT NULL
            )
            ", transaction: txn);
            
                // The single 'X' default on a UNIQUE column lets the table hold at most one row
                // with that lock value, so the last event id is kept as one row.
                await conn.ExecuteAsync("CREATE TABLE IF NOT EXISTS LastEvent (lock STRING UNIQUE DEFAULT 'X', id STRING)", transaction: txn);

                await txn.CommitAsync(cancellationToken);
            }
            finally
            {
                if (txn != null) await txn.DisposeAsync();
            }                        
            
            // We need to check whether the new userId field is present on the table and add it if not
            // This is to avoid majors breaking changes with the added complexity.
            var userIdPresenceResult = conn.Query<int>(
                "SELECT CASE (SELECT count(*) FROM pragma_table_info('FormOutput') c WHERE c.name = 'userId') WHEN 0 THEN 0 ELSE 1 END")
                .FirstOrDefault();

            // A count of zero means the column is missing; any other count maps to 1 and skips the
            // ALTER, so re-running start-up is harmless.
            if (userIdPresenceResult == 0)
            {
                // add the column, as it doesn't exist in the table yet (this will happen only once per node)
                await conn.ExecuteAsync("ALTER TABLE FormOutput ADD userId TEXT");
            }

            // We need to check whether the new sessionId field is present on the table and add it if not
            // This is to avoid majors breaking changes with the added complexity.
            var sessionIdPresenceResult = conn.Query<int>(
                    "SELECT CASE (SELECT count(*) FROM pragma_table_info('submission') c WHERE c.name = 'sessionId') WHEN 0 THEN 0 ELSE 1 END")
                .FirstOrDefault();

            if (sessionIdPresenceResult == 0)
            {
                // add the column, as it doesn't exist in the table yet (this will happen only once per node)
                await conn.ExecuteAsync("ALTER TABLE submission ADD sessionId TEXT");
            }
        }
        finally
        {
            if (conn != null) await conn.DisposeAsync();
        }
    }
}
