/*
 * Brings the file store's database up to date in two stages: Bootstrap applies Entity Framework
 * migrations straight away, then hands a Quartz job to the scheduler to run about one minute
 * later. That job, SqlSchemaFilesDeferredBootstrap, builds a secondary index on the IndexingFiles
 * history table, but only when configuration selects the sqlSchema provider. The two classes share
 * no state; they are joined only through the scheduled job.
 */
using Dapper;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using NodaTime;
using Quartz;
using Quartz.Impl;

namespace PriraTor.WebApps.FileManagement.Database.SqlSchema;

public class SqlSchemaFilesBootstrap : IFileDbBootstrap
{
    private readonly FileStorageContext _context;
    private readonly IScheduler _scheduler;

    public SqlSchemaFilesBootstrap(FileStorageContext context, IScheduler scheduler)
    {
        _context = context;
        _scheduler = scheduler;
    }

    public async Task Bootstrap()
    {
        // The injected context is disposed once migrations finish, so this instance's context
        // cannot be used after Bootstrap.
        using (_context)
        {
            await _context.Database.MigrateAsync();
        }
        
        // Scheduling comes after migration, so the table the job indexes should already exist when
        // it fires.
        await scheduleDeferred();
    }
    
    private async Task scheduleDeferred(CancellationToken cancellationToken = default)
    {
        var job = JobBuilder.Create<SqlSchemaFilesDeferredBootstrap>()
            .Build();

        // A trigger with no schedule fires once, here one minute after the call, so startup does
        // not wait for the index build.
        var trigger = TriggerBuilder.Create()
            .StartAt(DateTimeOffset.UtcNow + TimeSpan.FromMinutes(1))
            .Build();

        await _scheduler.ScheduleJob(job, trigger, cancellationToken);
    }
}

public class SqlSchemaFilesDeferredBootstrap : IJob
{
    private readonly ILogger<SqlSchemaFilesDeferredBootstrap> _logger;
    private readonly IConfiguration _configuration;

    public SqlSchemaFilesDeferredBootstrap(IConfiguration configuration, ILogger<SqlSchemaFilesDeferredBootstrap> logger)
    {
        _configuration = configuration;
        _logger = logger;
    }

    private async Task createIndices()
    {
        // When the key is missing the lookup gives null, which differs from "sqlSchema", so the
        // job does nothing.
        if (_configuration["apps:indexing:files:db:provider"] != "sqlSchema")
        {
            return;
        }

        var connectionString = _configuration["apps:indexing:files:db:sqlSchema:connectionString"]!;

        using var conn = new Microsoft.Data.SqlClient.SqlConnection(connectionString);
        await conn.OpenAsync();

        _logger.LogDebug("Ensuring indexes are created");

        // The sys.indexes check makes this step idempotent, and the 600-second timeout allows for
        // building the index on a large table.
        await conn.ExecuteAsync(@"
            BEGIN
                    IF NOT EXISTS(SELECT *
                                FROM sys.indexes
                                WHERE object_id = OBJECT_ID(N'[IndexingFiles].[HistoryEvents]') AND name = 'idx_historyevents_timeStamp')
                CREATE NONCLUSTERED INDEX [idx_historyevents_timeStamp] ON [IndexingFiles].[HistoryEvents] ([Timestamp]) INCLUDE ([StoredFileDtoId])
            END", commandTimeout: 600);
    }

    public async Task Execute(IJobExecutionContext context)
    {
        await createIndices();
    }
}
