/*
 * Sets up the file store's database for the sqlServer provider in two stages: Bootstrap runs
 * Entity Framework migrations at once, then schedules a Quartz job to fire about one minute later.
 * That job, SqlServerFilesDeferredBootstrap, adds a Timestamp index to the dbo history table, but
 * only when configuration names sqlServer as the provider. Apart from the scheduled job, the two
 * classes share no state.
 */
using Dapper;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using NodaTime;
using Quartz;
using Quartz.Impl;

namespace PriraTor.WebApps.FileManagement.Database.SqlServer;

public class SqlServerFilesBootstrap : IFileDbBootstrap
{
    private readonly FileStorageContext _context;
    private readonly IScheduler _scheduler;

    public SqlServerFilesBootstrap(FileStorageContext context, IScheduler scheduler)
    {
        _context = context;
        _scheduler = scheduler;
    }

    public async Task Bootstrap()
    {
        // Once migrations finish, the using block disposes the injected context, so it cannot be
        // used again after this call.
        using (_context)
        {
            await _context.Database.MigrateAsync();
        }
        
        // Migrations complete before the job is queued, so dbo.HistoryEvents should exist by the
        // time the index is built.
        await scheduleDeferred();
    }
    
    private async Task scheduleDeferred(CancellationToken cancellationToken = default)
    {
        var job = JobBuilder.Create<SqlServerFilesDeferredBootstrap>()
            .Build();

        // Without a repeat schedule, the trigger fires once, one minute after scheduling, which
        // keeps index creation out of the startup path.
        var trigger = TriggerBuilder.Create()
            .StartAt(DateTimeOffset.UtcNow + TimeSpan.FromMinutes(1))
            .Build();

        await _scheduler.ScheduleJob(job, trigger, cancellationToken);
    }
}

public class SqlServerFilesDeferredBootstrap : IJob
{
    private readonly ILogger<SqlServerFilesDeferredBootstrap> _logger;
    private readonly IConfiguration _configuration;

    public SqlServerFilesDeferredBootstrap(IConfiguration configuration, ILogger<SqlServerFilesDeferredBootstrap> logger)
    {
        _configuration = configuration;
        _logger = logger;
    }

    private async Task createIndices()
    {
        // A missing provider key reads as null, which does not match "sqlServer", so the job ends
        // here.
        if (_configuration["apps:indexing:files:db:provider"] != "sqlServer")
        {
            return;
        }

        var connectionString = _configuration["apps:indexing:files:db:sqlServer:connectionString"]!;

        using var conn = new Microsoft.Data.SqlClient.SqlConnection(connectionString);
        await conn.OpenAsync();

        _logger.LogDebug("Ensuring indexes are created");

        // Re-running this is harmless because the index is created only when sys.indexes lacks it,
        // and the timeout is 600 seconds.
        await conn.ExecuteAsync(@"
            BEGIN
                    IF NOT EXISTS(SELECT *
                                FROM sys.indexes
                                WHERE object_id = OBJECT_ID(N'[dbo].[HistoryEvents]') AND name = 'idx_historyevents_timeStamp')
                CREATE NONCLUSTERED INDEX [idx_historyevents_timeStamp] ON [dbo].[HistoryEvents] ([Timestamp]) INCLUDE ([StoredFileDtoId])
            END", commandTimeout: 600);
    }

    public async Task Execute(IJobExecutionContext context)
    {
        await createIndices();
    }
}
